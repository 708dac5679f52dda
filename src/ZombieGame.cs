/*
 * Runs the game loop for a touch-screen phone game. It owns the entity list, the timer queue,
 * input and the HUD, and moves between title menu, play, pause, game over and other states. State
 * changes asked for by menus are queued as zero-length timers, so they run in a later Update's
 * timer pass instead of inside the caller. A short transition window stops a change from being
 * requested again in the same frame. A session is built by ResetGame from an embedded XML map or a
 * generated level, and is saved to and restored from isolated storage as XML, with rules and
 * entity types rebuilt by reflection. Drawing maps game coordinates to screen pixels through a
 * scroll offset and a draw scale that live in the saved state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;

namespace MustEatBrains
{
    /// <summary>
    /// Inside this class the name Content means the inherited content manager property, so the
    /// game's own Content class is written as MustEatBrains.Content wherever its static members are
    /// called.
    /// </summary>
    public class ZombieGame : Game
    {
        GraphicsDeviceManager _graphics;
        SpriteBatch _spriteBatch;
        
        InputState _input;
        Content _content;
        HUD _hud;

        /// <summary>
        /// Drained once per Update. PostUpdateCallback and the Pause, Resume and ExitToMenu
        /// requests put their work here.
        /// </summary>
        TimerQueue _timers;
        /// <summary>
        /// The live entity list. Update walks a copy of it, so entities can add or remove entities
        /// while they update.
        /// </summary>
        List<Entity> _entities;
        Player _player;
        GameRules _gameRules;

        /// <summary>
        /// Holds every per-session value that is written with a saved game. Many properties below
        /// only forward to it, so replacing this object in LoadMap or ResumeSavedGame swaps all of
        /// those values at once.
        /// </summary>
        SerializableGameState _state;

        SaveState _save;
        /// <summary>
        /// The record returned by SaveState.AddScoreRecord when the last game ended.
        /// </summary>
        SaveState.ScoreRecord _lastHighScore;

        // We have an interval to allow transitions to complete.
        // (Otherwise an edge transition could immediately repeat during the same frame.)
        TimeSpan _gameStateTransitionComplete;

        /// <summary>
        /// Back-buffer size in pixels. It is 800x480 unless the constructor is given a non-zero
        /// size.
        /// </summary>
        Point _screenSize;
        /// <summary>
        /// Scroll position in screen pixels, equal to the game-unit offset times DrawScale. It is
        /// zero until SetScrollOffset first runs.
        /// </summary>
        Point _screenOffset;
        /// <summary>
        /// The negated scroll position in game units. TransformIntoScreenSpace adds it to game
        /// coordinates before scaling.
        /// </summary>
        Point _drawOffset;

        /// <summary>
        /// Bit flags tested by CheckDrawDebug. The constructor sets them to None.
        /// </summary>
        DrawDebugLevel _drawDebugLevel;

        Point _standardEntitySize;

        Point _standardLivingEntityCollisionSize;
        Vector4 _standardEntityBoundingBoxMargins;

        bool _disableAI;

        /// <summary>
        /// Stored at the start of every Update. LoadSavedEntities passes it to SetPlayer because
        /// loading has no GameTime of its own, so it is null if loading happens before the first
        /// Update.
        /// </summary>
        GameTime _lastKnownGameTime;

        /// <summary>
        /// Makes the first Draw clear the whole device once, even in states that would not clear it
        /// otherwise.
        /// </summary>
        bool _havePaintedAtLeastOnce;

        bool _showCursor;

        /// <summary>
        /// Cached answer to whether the save file exists. Initialize sets it, SaveGame sets it true
        /// and DeleteSavedGame sets it false. DeleteSavedGame and ResumeSavedGame trust this flag
        /// and do not ask the store.
        /// </summary>
        bool _haveSavedGame;

        /// <summary>
        /// Seconds of play after which a trial game is ended once no trials remain (see Update).
        /// </summary>
        private const float k_TrialExpiredMaxTime = 30.0f;
        /// <summary>
        /// A game must have run longer than this many seconds at game over to count as a used
        /// trial. A game ending at 35 s does not raise TrialsExpended; one ending at 41 s does.
        /// </summary>
        private const float k_TrialCountedMinTime = 40.0f;
        /// <summary>
        /// Name of the saved-game file in the application's isolated storage.
        /// </summary>
        private const string GameStateFileName = "GameState.xml";
        /// <summary>
        /// Refreshed from Guide.IsTrialMode in the constructor and again on every activation.
        /// </summary>
        private bool _isTrial;

        /// <summary>
        /// Four inward-facing planes built from BoundingBox in ResetGame. They are saved with the
        /// state.
        /// </summary>
        public Plane[] BoundingPlanes
        {
            get
            {
                return _state.BoundingPlanes;
            }
            private set
            {
                _state.BoundingPlanes = value;
            }
        }

        /// <summary>
        /// Playable area in game units. ResetGame sets it with a 20-unit inset from the map edges.
        /// </summary>
        public BoundingBox BoundingBox
        {
            get
            {
                return _state.BoundingBox;
            }
            private set
            {
                _state.BoundingBox = value;
            }
        }

        public List<Entity> Entities
        {
            get
            {
                return _entities;
            }
            private set
            {
                _entities = value;
            }
        }

        public Player Player
        {
            get
            {
                return _player;
            }
            private set
            {
                _player = value;
            }
        }

        /// <summary>
        /// The old player gets RemoveFromGame with the given time before the swap. This method
        /// itself does not take the old player out of Entities. Passing null only removes the
        /// current player. A new player is set and then appended to Entities.
        /// </summary>
        public void SetPlayer(Player player, GameTime gameTime )
        {
            if ( this.Player != null )
            {
                this.Player.RemoveFromGame(gameTime);
                this.Player = null;
            }
            if ( player != null )
            {
                this.Player = player;
                AddEntity(player);
            }
        }

        /// <summary>
        /// 75x75 game units, set in Initialize. Draw also uses it to widen the culling rectangle by
        /// half an entity.
        /// </summary>
        public Point StandardEntitySize
        {
            get
            {
                return _standardEntitySize;
            }
            private set
            {
                _standardEntitySize = value;
            }
        }
        // For use when comparing collisions between "living" entities.
        public Point StandardLivingEntityCollisionSize
        {
            get
            {
                return _standardLivingEntityCollisionSize;
            }
            private set
            {
                _standardLivingEntityCollisionSize = value;
            }
        }

        // The standard Collision Size +  standard entiity size => standard collision margins
        public Vector4 StandardLivingEntityCollisionMargins
        {
            // Computed once in Initialize from the entity size and the 40x40 collision size.
            get
            {
                return _standardEntityBoundingBoxMargins;
            }
            private set
            {
                _standardEntityBoundingBoxMargins = value;
            }
        }

        /// <summary>
        /// The setter is private. Other classes change state through Pause, Resume, ExitToMenu,
        /// SetGameStateIfReady or GameOver.
        /// </summary>
        public GameState GameState
        {
            get
            {
                return _state.State;
            }
            private set
            {
                _state.State = value;
            }
        }

        public GameType GameType
        {
            get
            {
                return _state.GameType;
            }
            private set
            {
                _state.GameType = value;
            }
        }

        /// <summary>
        /// Kept in _state so that ids continue past the saved value after a game is restored.
        /// GetEntityId hands the values out.
        /// </summary>
        int NextEntityId
        {
            get
            {
                return _state.NextEntityId;
            }
            set
            {
                _state.NextEntityId = value;
            }
        }

        public GameRules Rules
        {
            get
            {
                return _gameRules;
            }
        }

        public InputState Input
        {
            get
            {
                return _input;
            }
        }

        public Content GameContent
        {
            get
            {
                return _content;
            }
        }

        /// <summary>
        /// Map size in game units. It comes from the map XML or from ResetGame, and it bounds
        /// scrolling and the draw-scale minimum.
        /// </summary>
        public Point GameSize
        {
            get
            {
                return _state.GameSize;
            }
            private set
            {
                _state.GameSize = value;
            }
        }

        /// <summary>
        /// Height of the sky strip drawn above game y = 0. Scrolling may go up to this many units
        /// above the map top.
        /// </summary>
        public int HorizonSize
        {
            get
            {
                return _state.HorizonSize;
            }
            private set
            {
                _state.HorizonSize = value;
            }
        }

        /// <summary>
        /// Draw uses this as the top-left of its culling rectangle.
        /// </summary>
        public Point ScreenOffset
        {
            get
            {
                return _screenOffset;
            }
        }

        public Point ScreenSize
        {
            get
            {
                return _screenSize;
            }
        }

        /// <summary>
        /// Screen pixels per game unit. ResetGame picks it per game type and then raises it so the
        /// map covers the screen.
        /// </summary>
        public float DrawScale
        {
            get
            {
                return _state.DrawScale;
            }
            private set
            {
                _state.DrawScale = value;
            }
        }

        /// <summary>
        /// A fixed 400x400 size, built new on each read.
        /// </summary>
        public static Point ReferenceScreenSize
        {
            get
            {
                return new Point( 400, 400 );
            }
        }

        public SaveState Save
        {
            get
            {
                return _save;
            }
        }

        public SaveState.ScoreRecord LastHighScore
        {
            get
            {
                return _lastHighScore;
            }
        }

        public bool DisableAI
        {
            get
            {
                return _disableAI;
            }
        }

        /// <summary>
        /// Seconds of play, advanced in Update while playing and on both game-over screens. It is
        /// reset in ResetGame and saved with the state, so a resumed game keeps its time.
        /// </summary>
        public double ElapsedTime
        {
            get
            {
                return _state.ElapsedTimeInSeconds;
            }
            private set
            {
                _state.ElapsedTimeInSeconds = value;
            }
        }

        /// <summary>
        /// The setter traces every change. It is set once a trial game hits its limit so that
        /// Update does not end the same game again.
        /// </summary>
        public bool TrialTimeLimitExpiredForThisGame
        {
            get
            {
                return _state.TrialTimeLimitExpiredForThisGame;
            }
            private set
            {
                Helpers.Trace( "TrialTimeLimitExpiredForThisGame: {0}", value );
                _state.TrialTimeLimitExpiredForThisGame = value;
            }
        }

        public GameTime LastKnownGameTime
        {
            get
            {
                return _lastKnownGameTime;
            }
        }

        public bool TrialMode
        {
            get
            {
                return _isTrial;
            }
            set
            {
                _isTrial = value;
            }
        }

        /// <summary>
        /// Point.Zero tells the main constructor to keep the default 800x480 screen size.
        /// </summary>
        public ZombieGame()
            : this( Point.Zero )
        { }
        /// <summary>
        /// A one-second TimeSpan exposed as a public read-only field.
        /// </summary>
        public readonly TimeSpan GlobalCooldown = TimeSpan.FromSeconds( 1 );

        /// <summary>
        /// Only sets graphics preferences, the content root and lifecycle hooks. Game objects are
        /// created later in Initialize, and nothing that reads _state can be called before that.
        /// </summary>
        public ZombieGame( Point desiredScreenSize )
        {
            _havePaintedAtLeastOnce = false;

            _showCursor = false;

            _drawDebugLevel = DrawDebugLevel.None;

            _screenSize = new Point( 800, 480 );

            if ( desiredScreenSize != Point.Zero )
            {
                _screenSize = desiredScreenSize;
            }

            _graphics = new GraphicsDeviceManager( this );

            _graphics.PreferredBackBufferWidth = ScreenSize.X;
            _graphics.PreferredBackBufferHeight = ScreenSize.Y;
            // Full screen, landscape in either direction only.
            _graphics.IsFullScreen = true;

            _graphics.SupportedOrientations = Microsoft.Xna.Framework.DisplayOrientation.LandscapeLeft | Microsoft.Xna.Framework.DisplayOrientation.LandscapeRight;

            Content.RootDirectory = "Content";

            // Attach to any of the most common OS lifecycle events.
            PhoneApplicationService service = PhoneApplicationService.Current;
            // These four handlers are empty. Pause and save on leaving happen in the OnDeactivated
            // override instead.
            service.Launching += OnAppServiceLaunching;
            service.Activated += OnAppServiceActivated;
            service.Deactivated += OnAppServiceDeactivated;
            service.Closing += OnAppServiceClosing;

            // Read here and again on each activation, so the flag does not stay at its startup
            // value.
            TrialMode = Guide.IsTrialMode;
        }
        
        void OnAppServiceLaunching( object sender, LaunchingEventArgs args )
        {
        }
        void OnAppServiceActivated( object sender, ActivatedEventArgs args )
        {
        }
        void OnAppServiceDeactivated( object sender, DeactivatedEventArgs args )
        {
        }
        void OnAppServiceClosing( object sender, ClosingEventArgs args )
        {
        }

        /// <summary>
        /// Re-reads the trial flag every time the game window becomes active.
        /// </summary>
        protected override void OnActivated( object sender, EventArgs args )
        {
            TrialMode = Guide.IsTrialMode;

            base.OnActivated( sender, args );
        }
        /// <summary>
        /// Pause only queues PauseWorker, so GameState is still Playing when the check below runs.
        /// That is why Playing is listed there. The saved state may record Playing, but
        /// ResumeSavedGame forces Paused after loading.
        /// </summary>
        protected override void OnDeactivated( object sender, EventArgs args )
        {
            if ( GameState == GameState.Playing )
            {
                Pause();
            }
            // Persists the SaveState object whatever the current game state is.
            Save.Save();
            if ( GameState == GameState.Playing || GameState == GameState.Paused )
            {
                SaveGame();
            }

            base.OnDeactivated( sender, args );
        }

        /// <summary>
        /// _state must be created before the GameState and GameType setters run, because both write
        /// into it. This also replaces any earlier state with defaults.
        /// </summary>
        protected override void Initialize()
        {
            _input = new InputState();

            _timers = new TimerQueue();

            StandardLivingEntityCollisionSize = new Point( 40, 40 );
            StandardEntitySize = new Point( 75, 75 );
            StandardLivingEntityCollisionMargins = MustEatBrains.Content.GetContentMargins( StandardEntitySize, StandardLivingEntityCollisionSize, new Vector2( .5f, .9f ) );

            Entities = new List<Entity>();

            TemporaryEntityCache = new TemporaryEntityCache( this );

            _state = new SerializableGameState();

            // When a save file exists, the game starts in the Resume state instead of the title
            // menu. The file is only read later, when ResumeSavedGame is called.
            _haveSavedGame = CheckIfHaveSavedGame();
            GameState = _haveSavedGame ? GameState.Resume : GameState.TitleMenu;
            GameType = GameType.ZombieFFA;

            _content = new Content( this );

            _hud = new HUD( this );

            _save = new SaveState( this );
            _save.Initialize();

            base.Initialize();
        }

        /// <summary>
        /// The loading screen is drawn and presented at once, before the slower content loads, so
        /// it shows before the first Draw. It is loaded through the inherited content manager, not
        /// through _content.
        /// </summary>
        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch( GraphicsDevice );

            // Paint the loading screen now, before our content is loaded.
            var loadingScreen = Content.Load<Texture2D>( "UI/LoadingScreen" );
            _spriteBatch.Begin();
            _spriteBatch.Draw( loadingScreen, GraphicsDevice.Viewport.Bounds, Color.White );
            _spriteBatch.End();
            GraphicsDevice.Present();

            _content.LoadContent();
            _hud.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// True if any flag in check is also set in the current debug level, not only if all of
        /// them are.
        /// </summary>
        public bool CheckDrawDebug( DrawDebugLevel check )
        {
            return (_drawDebugLevel & check) != DrawDebugLevel.None;
        }

        /// <summary>
        /// First tries to rebuild saved rules by reflection from serializedRules.TypeName, using a
        /// (ZombieGame, SerializedGameRules) constructor. If the input is null, the type or
        /// constructor is missing, or the object is not a GameRules, it builds fresh rules for the
        /// current GameType. GameType is read from _state, so callers restoring a state assign
        /// _state first.
        /// </summary>
        private void CreateGameRules( SerializedGameRules serializedRules )
        {
            if ( serializedRules != null )
            {
                var result = ConstructType( serializedRules.TypeName, typeof( SerializedGameRules ), serializedRules );

                if ( result is GameRules )
                {
                    _gameRules = result as GameRules;
                    return;
                }
            }

            switch ( GameType )
            {
                case GameType.ZombieFFA:
                    _gameRules = new ZombieFFAGameRules( this );
                    break;

                case GameType.LivingVsDead:
                    _gameRules = new LivingVsDeadGameRules( this );
                    break;

                case GameType.Defense:
                    _gameRules = new DefenseGameRules( this );
                    break;

                // MapEditor and any other type get the base GameRules.
                default:
                    _gameRules = new GameRules( this );
                    break;
            }
        }

        /// <summary>
        /// GameType is set at once. The reset and the switch to Playing are posted as update
        /// callbacks, ResetGame first, so both run from the timer queue in a later Update.
        /// </summary>
        public void PlayGameType( GameType gameType )
        {
            GameType = gameType;

            PostUpdateCallback( ResetGame );
            PostUpdateCallback( StartPlaying );
        }

        public void Pause()
        {
            PostUpdateCallback( PauseWorker );
        }
        /// <summary>
        /// Does nothing unless the game is Playing, so a repeated or late pause request has no
        /// effect.
        /// </summary>
        private void PauseWorker( GameTime gameTime )
        {
            if ( GameState == GameState.Playing )
            {
                SetGameState( gameTime, GameState.Paused );
            }
        }

        public void Resume()
        {
            PostUpdateCallback( ResumeWorker );
        }
        /// <summary>
        /// Does nothing unless the game is Paused.
        /// </summary>
        private void ResumeWorker( GameTime gameTime )
        {
            if ( GameState == GameState.Paused )
            {
                SetGameState( gameTime, GameState.Playing );
            }
        }

        public void ExitToMenu()
        {
            PostUpdateCallback( ExitToMenuWorker );
        }
        /// <summary>
        /// Unconditional. Entities and rules stay in place until the next ResetGame.
        /// </summary>
        private void ExitToMenuWorker( GameTime gameTime )
        {
            SetGameState( gameTime, GameState.TitleMenu );
        }

        public void LaunchFlipbookViewer()
        {
            PostUpdateCallback( LaunchFlipbookViewerWorker );
        }
        private void LaunchFlipbookViewerWorker( GameTime gameTime )
        {
            SetGameState( gameTime, GameState.FlipbookViewer );
        }

        private void StartPlaying( GameTime gameTime )
        {
            SetGameState( gameTime, GameState.Playing );
        }

        /// <summary>
        /// Clears the session and deletes any save file. LivingVsDead and ZombieFFA load an XML map
        /// whose State, when present, replaces _state, so the values set in the first lines then
        /// come from the map. Those two cases return early and skip the size, scale and bounds
        /// calculation. Defense and MapEditor build a Map and go through it.
        /// </summary>
        private void ResetGame( GameTime gameTime )
        {
            ElapsedTime = 0;
            TrialTimeLimitExpiredForThisGame = false;

            DeleteSavedGame();

            Entities.Clear();

            NextEntityId = 1;

            // Set directly, without RemoveFromGame, because the entity list has just been cleared.
            Player = null;

            Map level;
            Cursor cursor;

            // LoadMap may replace these rules again with ones serialized in the map.
            CreateGameRules( null );

            switch ( GameType )
            {
                case GameType.LivingVsDead:
                    LoadMap( "MustEatBrains.Game.Maps.LivingVsDead.xml" );
                    _gameRules.StartGame( gameTime );
                    return;

                case GameType.Defense:
                    Maps.LoadLevelWithHouses( StandardEntitySize, out level );
                    break;

                case GameType.MapEditor:
                    // The editor starts from an empty 1200x1200 map and adds a Cursor entity bound
                    // to it.
                    level = new Map();
                    level.GameSize = new Point( 1200, 1200 );
                    level.Entities = new List<EntityDescription>();

                    cursor = new Cursor( this, level );
                    AddEntity( cursor );
                    break;

                case GameType.ZombieFFA:
                default:
                    LoadMap( "MustEatBrains.Game.Maps.ZombieFFA.xml" );
                    _gameRules.StartGame( gameTime );
                    return;
            }

            GameSize = level.GameSize;
            HorizonSize = level.HorizonSize;

            switch ( GameType )
            {
                case GameType.LivingVsDead:
                    DrawScale = 3.0f / 4;
                    break;

                case GameType.Defense:
                case GameType.MapEditor:
                    DrawScale = 1.0f / 2;
                    break;

                default:
                    DrawScale = 1;
                    break;
            }

            // The smallest scale at which the map still covers the screen. For an 800x480 screen
            // and a 1200x1200 map, this is max(0.667, 0.4) = 0.667. The Defense scale of 0.5 is
            // raised to 0.667, because at 0.5 the map would be only 600 pixels wide.
            float minDrawScale = Math.Max( ScreenSize.X / (float)GameSize.X, ScreenSize.Y / (float)GameSize.Y );
            DrawScale = Math.Max( DrawScale, minDrawScale );

            // 20-unit inset on the left, right and bottom. The top is max(0, 40 - HorizonSize): a
            // horizon of 10 gives a top of 30, and a horizon of 50 or more gives 0. Both corners
            // have z = 0.
            BoundingBox = new BoundingBox( new Vector3( 20.0f, Math.Max( 0, 40 - HorizonSize ), 0 ), new Vector3( GameSize.X - 20, GameSize.Y - 20, 0 ) );

            // Each normal points into the box, so n·p + d is positive inside. With Min.X = 20, the
            // first plane gives 5 for x = 25 and -5 for x = 15.
            var boundingPlanes = new List<Plane>();
            boundingPlanes.Add( new Plane( 1, 0, 0, -BoundingBox.Min.X ) );
            boundingPlanes.Add( new Plane( -1, 0, 0, BoundingBox.Max.X ) );
            boundingPlanes.Add( new Plane( 0, 1, 0, -BoundingBox.Min.Y ) );
            boundingPlanes.Add( new Plane( 0, -1, 0, BoundingBox.Max.Y ) );
            BoundingPlanes = boundingPlanes.ToArray();

            // Creates the level's entities from its descriptions before the rules start the game.
            MapHelper.ProcessLevelDescription( this, gameTime, level.Entities );

            _gameRules.StartGame( gameTime );
        }

        /// <summary>
        /// SetGameState runs before Rules.GameOver and before the score is read. If either of those
        /// calls GameOver again, the guard below is already closed.
        /// </summary>
        public void GameOver( GameTime gameTime )
        {
            // This guard keeps the score record and the trial count from being added twice when
            // GameOver is called again in a later frame, also once the high scores are shown.
            if ( GameState != GameState.GameOver && GameState != GameState.GameOverScores )
            {
                SetGameState( gameTime, GameState.GameOver );

                if ( ElapsedTime > k_TrialCountedMinTime )
                {
                    ++Save.TrialsExpended;
                }

                Rules.GameOver();

                // The play time is passed as a TimeSpan, and the record is stamped with local
                // time.
                _lastHighScore = _save.AddScoreRecord( GameType, Rules.GetFinalScore( gameTime ), DateTime.Now, TimeSpan.FromSeconds( ElapsedTime ) );

            }
        }
        /// <summary>
        /// Strictly greater than zero, so the exact completion instant still counts as in progress.
        /// Before any state change the completion time is zero, so this is true once game time
        /// passes zero.
        /// </summary>
        public bool HasGameStateTransitionCompleted( GameTime gameTime )
        {
            return IdleTimeFromLastGameStateChange( gameTime ) > TimeSpan.Zero;
        }
        /// <summary>
        /// The difference from the current time to game state change completion.
        /// </summary>
        /// <remarks>
        /// This is less than zero while a transition is in progress.
        /// </remarks>
        public TimeSpan IdleTimeFromLastGameStateChange( GameTime gameTime )
        {
            return gameTime.TotalGameTime - _gameStateTransitionComplete;
        }

        /// <summary>
        /// Requests made inside the window are dropped, not queued. If a change happened at 10.0 s,
        /// completion is 10.2 s: a request at 10.1 s is ignored and one at 10.25 s is applied.
        /// </summary>
        public void SetGameStateIfReady( GameTime gameTime, GameState gameState )
        {
            if ( HasGameStateTransitionCompleted( gameTime ) )
            {
                SetGameState( gameTime, gameState );
            }
        }
        /// <summary>
        /// Setting the state it already has does not restart the transition window.
        /// </summary>
        private void SetGameState( GameTime gameTime, GameState gameState )
        {
            if ( GameState != gameState )
            {
                GameState = gameState;
                _gameStateTransitionComplete = gameTime.TotalGameTime + TimeSpan.FromSeconds( GameStateTransition );
            }
        }
        /// <summary>
        /// Transition window length in seconds.
        /// </summary>
        const double GameStateTransition = 0.2;

        public void PostTimer( TimerBase timer )
        {
            _timers.Post( timer );
        }
        public void CancelTimer( TimerBase timer )
        {
            _timers.Cancel( timer );
        }
        /// <summary>
        /// Hands the queue to ChainTimer.Post together with the length and the handler.
        /// </summary>
        public void PostFuzzyTimer( TimeSpan length, TimerHandler handler )
        {
            ChainTimer.Post( _timers, length, handler );
        }
        /// <summary>
        /// A timer with zero for both time arguments, posted so the handler runs during the queue's
        /// next Update pass and not inside the caller.
        /// </summary>
        public void PostUpdateCallback( TimerHandler handler )
        {
            PostTimer( new Timer( TimeSpan.Zero, TimeSpan.Zero, handler ) );
        }

        /// <summary>
        /// Order each frame: trial check, input, queued timers (where requested state changes
        /// apply), entities, then HUD. State changes requested in earlier frames therefore take
        /// effect before entities update in this frame.
        /// </summary>
        protected override void Update( GameTime gameTime )
        {
            _lastKnownGameTime = gameTime;

            // Ends a trial game once it has run past 30 s with no trials left. The flag is set
            // before GameOver so this condition fails in later frames.
            if ( TrialMode && 
                 GameState == GameState.Playing && 
                 !TrialTimeLimitExpiredForThisGame &&
                 Save.TrialsRemaining <= 0 && 
                 ElapsedTime > k_TrialExpiredMaxTime
               )
            {
                TrialTimeLimitExpiredForThisGame = true;
                GameOver( gameTime );
            }

            // Touch input is only read while the game window is active.
            if ( IsActive )
            {
                bool firingStatus = true;
                bool ignoreTouchWhenNotDriving = false;

                Vector2 attackTouchLocation;
                if ( Player != null )
                {
                    attackTouchLocation = TransformIntoScreenSpace(
                        Helpers.RectangleCenter( Player.BoundingRectangle )
                    );

                    bool outOfAmmo = Player.Bullets == 0;
                    Weapon pWeapon = Weapon.GetWeapon( Player.PrimaryWeapon );

                    //As you need to continually touch to fire as a Zombie, you shouldn't have to move around a lot.
                    //So drag to shoot.
                    bool dragToShoot = pWeapon.Melee || outOfAmmo;
                    // True for automatic weapons. Otherwise true only when the player is
                    // Invincible and has a melee weapon or no ammunition.
                    firingStatus = pWeapon.Automatic || (Player.Invincible && dragToShoot);

                    // When click-to-move is off, players with a melee weapon or no ammunition have
                    // the ignoreTouchWhenNotDriving flag set for input.
                    if ( !Save.ClickToMove )
                    {
                        ignoreTouchWhenNotDriving = dragToShoot;
                    }
                }
                else
                {
                    // With no player, the attack point defaults to the screen centre.
                    attackTouchLocation = new Vector2( _screenSize.X / 2, _screenSize.Y / 2 );
                }

                _input.Update( gameTime, _screenSize, attackTouchLocation, ignoreTouchWhenNotDriving, firingStatus, Window );
            }

            _timers.Update( gameTime );

            // Entities keep updating on both game-over screens. ElapsedTime also keeps growing
            // there, after GameOver has already recorded it.
            bool gameIsPlaying = GameState == GameState.Playing || GameState == GameState.GameOver || GameState == GameState.GameOverScores;

            if ( gameIsPlaying )
            {
                ElapsedTime += gameTime.ElapsedGameTime.TotalSeconds;

                // A copy, so entities that add or remove entities during their Update do not break
                // the enumeration.
                var entities = new List<Entity>( Entities );
                foreach ( var entity in entities )
                {
                    entity.Update( gameTime );
                }
            }

            _hud.Update( gameTime );

            base.Update( gameTime );
        }

        protected override void Draw( GameTime gameTime )
        {
            if ( !_havePaintedAtLeastOnce )
            {
                GraphicsDevice.Clear( Styles.GetColor( StyleId.UIBackgroundColor ) );
                _havePaintedAtLeastOnce = true;
            }

            _spriteBatch.Begin();

            bool drawGameEntities = true;

            // Menus and other non-game states clear to the UI colour and skip entities. The HUD
            // still draws in every state.
            if ( GameState != GameState.Playing &&
                 GameState != GameState.Paused &&
                 GameState != GameState.GameOver &&
                 GameState != GameState.GameOverScores )
            {
                drawGameEntities = false;
                GraphicsDevice.Clear( Styles.GetColor( StyleId.UIBackgroundColor ) );
            }
            else
            {
                // With a horizon, the map area is filled with the ground colour and a strip of
                // height HorizonSize above y = 0 with the sky colour. Without one, the device is
                // simply cleared.
                if ( HorizonSize != 0 )
                {
                    Helpers.DrawFrame( _spriteBatch, GameContent.GetTexture( TextureId.Empty ),
                                       TransformIntoScreenSpace( new Rectangle( 0, 0, GameSize.X, GameSize.Y ) ),
                                       Styles.GetColor( StyleId.BackgroundColor ) );
                    Helpers.DrawFrame( _spriteBatch, GameContent.GetTexture( TextureId.Empty ),
                                       TransformIntoScreenSpace( new Rectangle( 0, -HorizonSize, GameSize.X, HorizonSize ) ),
                                       Styles.GetColor( StyleId.SkyColor ) );
                }
                else
                {
                    GraphicsDevice.Clear( Styles.GetColor( StyleId.BackgroundColor ) );
                }
            }

            // The culling rectangle starts as the screen in pixels and is widened by half an
            // entity. It is then converted to game units by dividing by DrawScale, so entities
            // partly off-screen are still drawn.
            var screenRectangle = new FloatRectangle( ScreenOffset, ScreenSize );

            var entityInflation = screenRectangle;
            entityInflation.Inflate( StandardEntitySize.X * .5f, StandardEntitySize.Y * .5f );
            entityInflation.Multiply( 1.0f / DrawScale );

            if ( drawGameEntities )
            {
                var entitiesToDraw = new List<Entity>( Entities.Count );

                foreach ( var entity in Entities )
                {
                    if ( entityInflation.Intersects( entity.VisualRectangle ) )
                    {
                        entitiesToDraw.Add( entity );
                    }
                }
                // Sorted by PaintOrder, then bottom edge, then Id. All bodies are drawn before any
                // overlay, so overlays sit above every entity.
                entitiesToDraw.Sort( new PaintOrderComparer() );

                foreach ( var entity in entitiesToDraw )
                {
                    entity.Draw( _spriteBatch, gameTime );
                }
                foreach ( var entity in entitiesToDraw )
                {
                    entity.DrawOverlays( _spriteBatch, gameTime );
                }
            }

            _hud.Draw( _spriteBatch, gameTime );

            // While clicking, an orange circle is drawn centred on the click location, in screen
            // pixels.
            if ( _showCursor )
            {
                var cursorColor = Input.Clicking ? Color.Orange : Color.Transparent;

                if ( cursorColor != Color.Transparent )
                {
                    var cursor = GameContent.GetTexture( TextureId.Circle );
                    _spriteBatch.Draw( cursor.Texture,
                                       Helpers.RectangleFromPositionAndSize( Helpers.VectorFromPoint( Input.ClickLocation ) - (cursor.OriginalSize / 2),
                                                                             cursor.OriginalSize ),
                                       cursorColor );
                }
            }

            _spriteBatch.End();

            base.Draw( gameTime );
        }

        /// <summary>
        /// Works in game units. The view is divided by DrawScale, and the focus is grown by 75% of
        /// its size on every side, so a 40-wide focus becomes 100 wide, starting 30 units to the
        /// left. The view only moves when that grown box crosses an edge, and then only far enough
        /// to bring that edge back in.
        /// </summary>
        public void ScrollIntoView( Rectangle rawFocusRectangle )
        {
            var globalScale = 1.0f / DrawScale;
                
            var screenRectangle = new FloatRectangle( ScreenOffset, ScreenSize );
            screenRectangle.Multiply( globalScale );

            var focusRectangle = new FloatRectangle( rawFocusRectangle );

            Vector2 newOffset = screenRectangle.Position;

            // Stays zero, so a crossing edge lands exactly on the view border.
            var scrollIncrease = new Vector2( 0, 0 );

            var expandedFocus = new FloatRectangle( focusRectangle.Position - (new Vector2(
                
                    focusRectangle.Width * 0.75f,
                    focusRectangle.Height * 0.75f
                ) * 1.0f),
                focusRectangle.Size + (new Vector2(
                    
                    focusRectangle.Width * 0.75f,
                    focusRectangle.Height * 0.75f
                ) * 2.0f) );

            if ( expandedFocus.X < screenRectangle.X )
            {
                newOffset.X = expandedFocus.X - scrollIncrease.X;
            }

            // Checked after the left edge, so when the grown focus is wider than the view, right
            // alignment wins. With the view at x 0..400 and a grown focus at 350..450, the new X
            // is 450 - 400 = 50.
            if ( expandedFocus.Right > screenRectangle.Right )
            {
                newOffset.X = (expandedFocus.Right - screenRectangle.Width) + scrollIncrease.X;
            }

            if ( expandedFocus.Top < screenRectangle.Top )
            {
                newOffset.Y = expandedFocus.Top - scrollIncrease.Y;
            }

            if ( expandedFocus.Bottom > screenRectangle.Bottom )
            {
                newOffset.Y = (expandedFocus.Bottom - screenRectangle.Height) + scrollIncrease.Y;
            }

            SetScrollOffset( newOffset, screenRectangle );
        }

        /// <summary>
        /// Puts the centre of the focus at the centre of the view. With the view at (0,0), size
        /// 400x240 in game units, and a focus centre of (500,300), the view centre is (200,120) and
        /// the new offset is (300,180) before clamping.
        /// </summary>
        public void CenterIntoView( Rectangle focusRectangle )
        {
            var focus = Helpers.RectangleCenter( focusRectangle );
            var screenSize = new FloatRectangle( ScreenOffset, ScreenSize );
            screenSize.Multiply( 1.0f / DrawScale );

            var screenCenter = screenSize.TopLeft + (new Vector2( screenSize.Width / 2, screenSize.Height / 2 ));
            var newOffsetFromCenter = screenSize.TopLeft + (focus - screenCenter);

            SetScrollOffset( newOffsetFromCenter, screenSize );
        }

        /// <summary>
        /// Clamps the offset in game units: X is at least 0 and Y at least -HorizonSize, so the sky
        /// can show. Both are at most the map size minus the view size. The upper limits are
        /// applied last, so a map smaller than the view can end with a negative offset.
        /// </summary>
        private void SetScrollOffset( Vector2 offset, FloatRectangle view )
        {
            if ( offset.X < 0 )
            {
                offset.X = 0;
            }
            if ( offset.Y < -HorizonSize )
            {
                offset.Y = -HorizonSize;
            }
            var limit = new Vector2( GameSize.X - view.Width, GameSize.Y - view.Height );
            if ( offset.X > limit.X )
            {
                offset.X = limit.X;
            }
            if ( offset.Y > limit.Y )
            {
                offset.Y = limit.Y;
            }

            // _drawOffset is the negated game-unit offset. _screenOffset is the same position in
            // pixels, with fractions cut off by the int cast.
            _drawOffset = new Point( (int)-offset.X, (int)-offset.Y );
            _screenOffset = new Point( (int)(offset.X * DrawScale), (int)(offset.Y * DrawScale) );
        }

        /// <summary>
        /// Applies the scroll offset first, then the scale, rounding each part. With DrawScale 0.5
        /// and _drawOffset (-100, 0), a rectangle at x 300 and width 75 becomes x 100 and width 38,
        /// because 37.5 rounds to the even 38.
        /// </summary>
        public Rectangle TransformIntoScreenSpace( Rectangle rectangle )
        {
            rectangle.Offset( _drawOffset );
            rectangle.X = (int)Math.Round( rectangle.X * DrawScale );
            rectangle.Y = (int)Math.Round( rectangle.Y * DrawScale );
            rectangle.Width = (int)Math.Round( rectangle.Width * DrawScale );
            rectangle.Height = (int)Math.Round( rectangle.Height * DrawScale );
            return rectangle;
        }

        public Vector2 TransformIntoScreenSpace( Vector2 point )
        {
            point.X += _drawOffset.X;
            point.Y += _drawOffset.Y;
            point.X = (int)Math.Round( point.X * DrawScale );
            point.Y = (int)Math.Round( point.Y * DrawScale );
            return point;
        }

        /// <summary>
        /// Reverses TransformIntoScreenSpace: divides by the scale, rounds to whole game units,
        /// then removes the offset.
        /// </summary>
        public Vector2 TransformIntoGameSpace( Vector2 point )
        {
            point.X = (int)Math.Round( point.X / DrawScale );
            point.Y = (int)Math.Round( point.Y / DrawScale );
            point.X -= _drawOffset.X;
            point.Y -= _drawOffset.Y;
            return point;
        }

        /// <summary>
        /// Vertical speed is 90% of horizontal: a speed of 10 gives (10, 9).
        /// </summary>
        public Vector2 GetSpeedVector( float speed )
        {
            return new Vector2( speed, speed * .9f );
        }

        /// <summary>
        /// Shades the bottom part of the rectangle given by percentage. A height of 80 at 0.25
        /// gives a 20-unit strip ending at the original bottom, drawn in black with alpha 96 of
        /// 255.
        /// </summary>
        public void DrawShadow( SpriteBatch spriteBatch, Rectangle boundingRectangle, float percentage )
        {
            var shadowRectangle = boundingRectangle;

            var shadowHeight = (int)(shadowRectangle.Height * percentage);

            shadowRectangle.Y = shadowRectangle.Bottom - shadowHeight;
            shadowRectangle.Height = shadowHeight;

            var shadowColor = new Color( 0, 0, 0, 96 );

            Helpers.DrawFrame( spriteBatch, GameContent.GetTexture( TextureId.Shadows, 1 ), TransformIntoScreenSpace( shadowRectangle ), shadowColor );
        }

        /// <summary>
        /// Returns the current value and then advances it, so after ResetGame the first id is 1,
        /// unless a map state replaced the counter.
        /// </summary>
        public int GetEntityId()
        {
            int result = NextEntityId;
            ++NextEntityId;

            return result;
        }

        /// <summary>
        /// No duplicate check. An entity added twice is updated and drawn twice.
        /// </summary>
        public void AddEntity( Entity entity )
        {
            Entities.Add( entity );
        }

        /// <summary>
        /// List.Remove takes out only the first match and does nothing if the entity is absent.
        /// </summary>
        public void RemoveEntity( Entity entity )
        {
            Entities.Remove( entity );
        }

        public TemporaryEntityCache TemporaryEntityCache
        {
            get;
            private set;
        }

        /// <summary>
        /// Compares the defined paint order and bottom position to decide the proper paint order.
        /// </summary>
        private class PaintOrderComparer : IComparer<Entity>
        {
            #region IComparer<Entity> Members

            /// <summary>
            /// Ascending order, so lower values are drawn first and appear behind. With equal
            /// PaintOrder and bottoms of 200 and 150, the result is positive and the 150 entity is
            /// drawn first. The Id tie-break gives a fixed order, because List.Sort is not stable.
            /// </summary>
            public int Compare( Entity x, Entity y )
            {
                int delta = ( (int)x.PaintOrder ) - ( (int)y.PaintOrder );

                if ( delta == 0 )
                {
                    delta = x.BoundingRectangle.Bottom - y.BoundingRectangle.Bottom;

                    if ( delta == 0 )
                    {
                        delta = x.Id - y.Id;
                    }
                }

                return delta;
            }

            #endregion
        }

        /// <summary>
        /// Root object for both the save file and the embedded map files. XmlSerializer writes its
        /// public fields.
        /// </summary>
        public class SerializedGame
        {
            public SerializableGameState State;
            public SerializedGameRules Rules;
            public SerializedEntity[] Entities;
        }

        /// <summary>
        /// XmlSerializer calls the parameterless constructor before filling fields, so NextEntityId
        /// 1 and DrawScale 1 remain when the XML leaves them out.
        /// </summary>
        public class SerializableGameState
        {
            public int NextEntityId;

            public Point GameSize;
            public int HorizonSize;
            public float DrawScale;

            public GameState State;
            public GameType GameType;
            public double ElapsedTimeInSeconds;

            public bool TrialTimeLimitExpiredForThisGame;

            public Plane[] BoundingPlanes;
            public BoundingBox BoundingBox;

            public SerializableGameState()
            {
                NextEntityId = 1;
                DrawScale = 1.0f;
            }
        }

        /// <summary>
        /// Does nothing before any rules exist. Entities whose SerializeEntity returns null are
        /// left out. FileMode.Create overwrites an older save. The flag is only set once Serialize
        /// has returned.
        /// </summary>
        public void SaveGame()
        {
            if ( _gameRules == null )
            {
                return;
            }

            var serialized = new SerializedGame();

            serialized.Rules = _gameRules.SerializeGameRules();

            // The live _state object is written as it stands at this moment.
            serialized.State = _state;

            var entityList = new List<SerializedEntity>();
            foreach ( var entity in Entities )
            {
                var serializedEntity = entity.SerializeEntity();
                if ( serializedEntity != null )
                {
                    entityList.Add( serializedEntity );
                }
            }
            serialized.Entities = entityList.ToArray();

            using ( IsolatedStorageFile filesystem = IsolatedStorageFile.GetUserStoreForApplication() )
            using ( Stream stream = new IsolatedStorageFileStream( GameStateFileName, FileMode.Create, filesystem ) )
            {
                var serializer = new XmlSerializer( typeof( SerializedGame ) );
                serializer.Serialize( stream, serialized );

                _haveSavedGame = true;
            }
        }

        public bool HaveSavedGame
        {
            get
            {
                return _haveSavedGame;
            }
        }
        bool CheckIfHaveSavedGame()
        {
            using ( var filesystem = IsolatedStorageFile.GetUserStoreForApplication() )
            {
                return filesystem.FileExists( GameStateFileName );
            }
        }
        /// <summary>
        /// Trusts the cached flag, so a file that exists while the flag is false is left in place.
        /// </summary>
        public void DeleteSavedGame()
        {
            if ( !_haveSavedGame )
            {
                return;
            }

            using ( var filesystem = IsolatedStorageFile.GetUserStoreForApplication() )
            {
                filesystem.DeleteFile( GameStateFileName );
            }
            _haveSavedGame = false;
        }

        /// <summary>
        /// The file is deleted after any read attempt, successful or not, so a save that fails to
        /// parse is dropped. Only a missing file and XML errors, which XmlSerializer reports as
        /// InvalidOperationException, are caught. On success the state is set straight to Paused,
        /// without starting a transition window.
        /// </summary>
        public bool ResumeSavedGame()
        {
            if ( !_haveSavedGame )
            {
                return false;
            }

            SerializedGame savedGame = null;

            try
            {
                using ( var filesystem = IsolatedStorageFile.GetUserStoreForApplication() )
                using ( Stream stream = new IsolatedStorageFileStream( GameStateFileName, FileMode.Open, filesystem ) )
                {
                    var serializer = new XmlSerializer( typeof( SerializedGame ) );
                    savedGame = serializer.Deserialize( stream ) as SerializedGame;
                }
            }
            catch ( FileNotFoundException )
            {
                Helpers.Trace( "No deserialization source found" );
            }
            catch ( InvalidOperationException )
            {
                Helpers.Trace( "Error in the xml. Unable to deserialize" );
            }

            DeleteSavedGame();

            if ( savedGame != null )
            {
                // Without a saved State, the current _state is kept and fresh rules are built for
                // its GameType.
                if ( savedGame.State != null )
                {
                    _state = savedGame.State;
                    CreateGameRules( savedGame.Rules );
                }
                else
                {
                    CreateGameRules( null );
                }
                LoadSavedEntities( savedGame );
                GameState = GameState.Paused;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads an embedded resource in the same SerializedGame format as a save. A missing
        /// resource throws FileNotFoundException, and XML errors are not caught here.
        /// </summary>
        private void LoadMap( string name )
        {
            using ( var stream = MustEatBrains.Content.GetEmbeddedResource( name ) )
            {
                if ( stream == null )
                {
                    throw new FileNotFoundException( name );
                }

                var serializer = new XmlSerializer( typeof( SerializedGame ) );

                var savedGame = serializer.Deserialize( stream ) as SerializedGame;

                if ( savedGame.State != null )
                {
                    _state = savedGame.State;
                    CreateGameRules( savedGame.Rules );
                }
                else
                {
                    CreateGameRules( null );
                }

                LoadSavedEntities( savedGame );
            }
        }

        /// <summary>
        /// Clears the list, then rebuilds each entry through its (ZombieGame, SerializedEntity)
        /// constructor. Entries whose type cannot be built are skipped without notice. A Player
        /// goes through SetPlayer, so the Player property is set as well as the list.
        /// </summary>
        private void LoadSavedEntities( SerializedGame game )
        {
            Entities.Clear();

            foreach ( var serialized in game.Entities )
            {
                var result = ConstructType( serialized.TypeName, typeof( SerializedEntity ), serialized );

                // Special case until these values are better populated in Player.Construct.
                if ( result is Entity )
                {
                    var entity = (Entity)result;

                    if ( entity is Player )
                    {
                        SetPlayer( (Player)entity, _lastKnownGameTime );
                    }
                    else
                    {
                        AddEntity( entity );
                    }
                }
            }
        }

        /// <summary>
        /// Prefixes the namespace to the stored name, so a TypeName of X resolves to
        /// MustEatBrains.X. A bare name like this is looked up only in the calling assembly and
        /// mscorlib. It needs a public constructor taking exactly (ZombieGame, secondArgumentType),
        /// and returns null when the type or that constructor is missing.
        /// </summary>
        private object ConstructType( string typeName, Type secondArgumentType, object secondArgument )
        {
            Type type = Type.GetType( "MustEatBrains." + typeName, false );

            if ( type != null )
            {
                // Constructor(game, serialized)
                var constructor = type.GetConstructor( new Type[] { typeof( ZombieGame ), secondArgumentType } );

                if ( constructor != null )
                {
                    return constructor.Invoke( new object[] { this, secondArgument } );
                }
            }

            return null;
        }
    };
}
