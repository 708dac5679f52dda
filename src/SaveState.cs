using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace MustEatBrains
{
    /// <summary>
    /// Settings, high-score tables and the trial count, kept in isolated storage beside the saved
    /// game.
    /// </summary>
    public class SaveState
    {
        private const string SaveStateFileName = "SaveState.xml";
        /// <summary>
        /// Each game type's table has this many rows; rows without a game have a length of 0.
        /// </summary>
        private const int k_HighScoreCount = 10;
        /// <summary>
        /// Counted games allowed before the trial limit applies.
        /// </summary>
        private const int k_TrialAllowance = 5;

        private SerializableSaveState _state;

        public SaveState(ZombieGame game)
        {
            _state = new SerializableSaveState();
        }

        public class ScoreRecord
        {
            public GameType GameType;
            public int Score;
            public DateTime Date;
            public double LengthInSeconds;

            public TimeSpan GetLength()
            {
                return TimeSpan.FromSeconds(LengthInSeconds);
            }

            public override bool Equals(object obj)
            {
                var other = obj as ScoreRecord;
                return other != null && other.GameType == GameType && other.Score == Score &&
                       other.Date == Date && other.LengthInSeconds == LengthInSeconds;
            }

            public override int GetHashCode()
            {
                return Score ^ Date.GetHashCode();
            }
        }

        public class SerializableSaveState
        {
            public bool ClickToMove;
            public bool HUDOnBottom;
            public bool Gore = true;
            public int TrialsExpended;
            public List<ScoreRecord> Scores = new List<ScoreRecord>();
        }

        public bool ClickToMove
        {
            get { return _state.ClickToMove; }
            set { _state.ClickToMove = value; }
        }

        public bool HUDOnBottom
        {
            get { return _state.HUDOnBottom; }
            set { _state.HUDOnBottom = value; }
        }

        public bool Gore
        {
            get { return _state.Gore; }
            set { _state.Gore = value; }
        }

        public int TrialsExpended
        {
            get { return _state.TrialsExpended; }
            set { _state.TrialsExpended = value; }
        }

        public int TrialsRemaining
        {
            get { return Math.Max(0, k_TrialAllowance - TrialsExpended); }
        }

        /// <summary>
        /// Reads the stored state; without one, or with one that cannot be read, the defaults
        /// stay.
        /// </summary>
        public void Initialize()
        {
            using (var filesystem = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!filesystem.FileExists(SaveStateFileName))
                {
                    return;
                }
                try
                {
                    using (Stream stream = new IsolatedStorageFileStream(SaveStateFileName, FileMode.Open, filesystem))
                    {
                        _state = (SerializableSaveState)new XmlSerializer(typeof(SerializableSaveState)).Deserialize(stream);
                    }
                }
                catch (InvalidOperationException)
                {
                    Helpers.Trace("Error in the saved settings. Using the defaults");
                }
            }
        }

        public void Save()
        {
            using (var filesystem = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = new IsolatedStorageFileStream(SaveStateFileName, FileMode.Create, filesystem))
            {
                new XmlSerializer(typeof(SerializableSaveState)).Serialize(stream, _state);
            }
        }

        /// <summary>
        /// Puts the game into its table below every score at least as high, drops the row that
        /// falls off the end, and saves at once so the record outlasts the program.
        /// </summary>
        public ScoreRecord AddScoreRecord(GameType gameType, int score, DateTime date, TimeSpan length)
        {
            var record = new ScoreRecord { GameType = gameType, Score = score, Date = date, LengthInSeconds = length.TotalSeconds };
            var index = _state.Scores.FindIndex(s => s.GameType == gameType && s.Score < score);
            _state.Scores.Insert(index < 0 ? _state.Scores.Count : index, record);

            var table = _state.Scores.FindAll(s => s.GameType == gameType);
            if (table.Count > k_HighScoreCount)
            {
                _state.Scores.Remove(table[k_HighScoreCount]);
            }
            Save();
            return record;
        }

        /// <summary>
        /// The table for a game type, highest first, filled out with empty rows.
        /// </summary>
        public List<ScoreRecord> GetHighScores(GameType gameType)
        {
            var table = _state.Scores.FindAll(s => s.GameType == gameType);
            while (table.Count < k_HighScoreCount)
            {
                table.Add(new ScoreRecord { GameType = gameType });
            }
            return table;
        }
    }
}
