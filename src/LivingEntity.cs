/*
 * Base for creatures with health, a faction, a primary weapon and ammunition. Health, MaxHealth,
 * PrimaryWeapon and Bullets live in one LivingEntitySerializableState object, which is saved with
 * the entity and read back by the deserialising constructor. TakeDamage passes a hit through
 * invincibility, the death state and the rules' filter. On a kill it switches to the Death
 * animation, schedules the corpse's removal, and notifies the rules and a living killer. Attack
 * checks global and per-weapon cooldowns, finds targets with a widened rectangle for melee or with
 * rays for ranged shots, then damages living targets nearest first. Timers posted to the entity
 * end invincibility and cooldowns, and Walk leaves footprints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
	public class LivingEntity : Entity
	{
		public LivingEntity(ZombieGame game) 
			: base(game)
		
		{
			// Must come before the property setters below, since they write into the state object
			// that CompleteConstruction creates.
			this.CompleteConstruction();

			this.EntityClass = EntityClass.LivingEntity;
			this.Faction = Faction.Neutral;
			
			this.Bullets = 0;

			this.Size = new Vector2(game.StandardLivingEntityCollisionSize.X, game.StandardLivingEntityCollisionSize.Y);
		}

		public LivingEntity(ZombieGame game, SerializedEntity serialized)
			: base(game, serialized)
		{
			// The state is assigned before CompleteConstruction, so the loaded values are kept
			// rather than replaced by a fresh object.
			_serializableState = (LivingEntitySerializableState) serialized.GetAdditionalState(typeof(LivingEntitySerializableState));
			this.CompleteConstruction();

			// An entity loaded already dead fades out as a corpse, the same as one killed in play.
			if (this.Health <= 0)
			{
				ScheduleRemove(game.LastKnownGameTime, TemporaryEntityCache.CorpseFadeTime, true, false);
			}
		}

		private void CompleteConstruction()
		{
			if (_serializableState == null)
			{
				_serializableState = new LivingEntitySerializableState();
			}
			
			_canAttack = true;
			_canAttackWithWeapon = new Dictionary<WeaponType, bool>();
		}

		protected override void SerializeEntity(List<AdditionalSerializableEntityState> extraState)
		{
			extraState.Add(_serializableState);

			base.SerializeEntity(extraState);
		}

		/// <summary>
		/// A counter rather than a flag, so overlapping BecomeInvincible calls each keep it on
		/// until their own timer ends: calls lasting 2s and 5s leave the entity invincible for the
		/// full 5s.
		/// </summary>
		public bool Invincible
		{
			get
			{
				return _invincibleCount > 0;
			}
		}

		public int Health
		{
			get
			{
				return this._serializableState.Health;
			}
			protected set
			{
				// Clamped only from above, so Health can drop below zero; death checks use <= 0.
				// With MaxHealth 100, setting 130 stores 100.
				this._serializableState.Health = Math.Min(value, this.MaxHealth);
			}
		}

		protected int MaxHealth
		{
			get
			{
				return _serializableState.MaxHealth;
			}
			set
			{
				_serializableState.MaxHealth = value;
				// Re-assigning Health applies the clamp again: lowering MaxHealth from 100 to 50
				// cuts a Health of 80 down to 50.
				Health = Health; // reclamp
			}
		}

		public new Faction Faction
		{
			get
			{
				return base.Faction;
			}
			set
			{
				base.Faction = value;
			}
		}

		public WeaponType PrimaryWeapon
		{
			get
			{
				return _serializableState.PrimaryWeapon;
			}
			set
			{
				_serializableState.PrimaryWeapon = value;
			}
		}

		public int Bullets
		{
			get
			{
				return _serializableState.Bullets;
			}
			set
			{
				_serializableState.Bullets = value;
			}
		}

		protected override void OnRemove(GameTime gameTime)
		{
			// Bones are left only when the entity is removed while still in its Death animation.
			if (this.AnimationState == AnimationState.Death)
			{
				Game.TemporaryEntityCache.CreateBones(gameTime, this.BoundingRectangle);
			}
		}

		public override void DrawOverlays(SpriteBatch spriteBatch, GameTime gameTime)
		{
			base.DrawOverlays(spriteBatch, gameTime);

			this.Game.CheckDrawDebug(DrawDebugLevel.Directions);
		}

		public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
		{
			// The living and the undead stand on a shadow; the dead fade without one.
			if (this.AnimationState != AnimationState.Death)
			{
				this.Game.DrawShadow(spriteBatch, this.VisualRectangle, 0.25f);
			}

			base.Draw(spriteBatch, gameTime);
		}

		/// <summary>
		/// Moves as Move does, and every stride walked leaves a footprint, the left and right foot
		/// in turn, either side of the middle of the feet.
		/// </summary>
		protected bool Walk(GameTime gameTime, Vector2 diff)
		{
			bool moved = this.Move(diff);

			if (moved)
			{
				// The stride counts Speed for each successful move, not the measured distance:
				// with Speed 5, the sixth moving call reaches 30 and leaves a print.
				_stride += this.Speed;
				if (_stride >= StrideLength)
				{
					_stride = 0;
					_leftFoot = !_leftFoot;

					var footSize = new Vector2(10, 10);
					// Offset 6 units perpendicular to the facing direction, with the sign set by
					// the foot; the 10×10 print is centred there at the bottom middle of the
					// bounds.
					var side = new Vector2(-this.FacingDirection.Y, this.FacingDirection.X) * (_leftFoot ? -6 : 6);
					var bounds = this.BoundingRectangle;
					var foot = new Vector2(bounds.Center.X, bounds.Bottom) + side - footSize / 2;

					this.Game.TemporaryEntityCache.CreateFootprint(gameTime, Helpers.RectangleFromPositionAndSize(foot, footSize), this.FacingDirection, _leftFoot, 1);
				}
			}

			return moved;
		}

		public virtual void TakeDamage(GameTime gameTime, Entity sourceEntity, int damage)
		{
			// Only positive damage is cancelled, so zero or negative amounts still reach the
			// filter and the subtraction. A negative amount raises Health up to MaxHealth.
			if (this.Invincible && damage > 0)
			{
				damage = 0;
			}

			if (this.AnimationState == AnimationState.Death && damage > 0)
			{
				damage = 0;
			}

			this.Game.Rules.FilterDamage(sourceEntity, this, ref damage);

			this.Health -= damage;

			if (damage > 0)
			{
				this.AnimationState = AnimationState.TakeDamage;

				this.Game.TemporaryEntityCache.CreateBlood(gameTime, this.BoundingRectangle);
			}

			// Hits on an already-dead entity (still in its Death state) are not a second kill.
			if (this.Health <= 0 && this.AnimationState != AnimationState.Death)
			{
				this.AnimationState = AnimationState.Death;

				this.Incorporeal = true;
				this.ScheduleRemove(gameTime, TemporaryEntityCache.CorpseFadeTime, true, false);

				this.Killed(gameTime, sourceEntity);

				// NotifyKiller reaches the killer only when the source is itself a LivingEntity.
				LivingEntity sourceLivingEntity = sourceEntity as LivingEntity;
				if (sourceLivingEntity != null)
				{
					sourceLivingEntity.NotifyKiller(gameTime, this);
				}
			}
		}

		public void BecomeInvincible(GameTime gameTime, TimeSpan invincibilityLength)
		{
			_invincibleCount++;
			this.PostTimer(new Timer(gameTime, invincibilityLength, EndInvincibility));
		}

		private void EndInvincibility(GameTime gameTime)
		{
			_invincibleCount--;
		}

		protected virtual void Killed(GameTime gameTime, Entity killer)
		{
			this.Game.Rules.NotifyEntityKilled(gameTime, this, killer);
		}

		protected virtual void NotifyKiller(GameTime gameTime, Entity killedEntity)
		{
			// nothing by default
		}

		public bool CanAttackWithWeapon()
		{
			var weapon = Weapon.GetWeapon(this.PrimaryWeapon);

			return this.CanAttackWithWeapon(weapon);
		}

		/// <summary>
		/// An attack needs a weapon, the global cooldown to be over, the entity to be in bounds,
		/// and that weapon's own cooldown to be over. A weapon never used yet has no dictionary
		/// entry and counts as ready.
		/// </summary>
		protected bool CanAttackWithWeapon(Weapon weapon)
		{
			if (weapon == null)
			{
				return false;
			}

			if (!_canAttack)
			{
				return false;
			}

			if (this.OutOfBounds)
			{
				return false;
			}

			bool result;
			if (!_canAttackWithWeapon.TryGetValue(weapon.Type, out result))
			{
				result = true;
			}

			return result;
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			// The global cooldown ends here once its expiry time has passed;
			// AttackRecoveryCompleted also sets _canAttack, when a weapon's cooldown ends.
			if (!_canAttack && gameTime.TotalGameTime > _globalCooldownExpiration)
			{
				_canAttack = true;
			}
		}

		/// <summary>
		/// Orders entities by the distance of their bounding-rectangle centres from the source,
		/// nearest first.
		/// </summary>
		private class DistanceComparer : IComparer<Entity>
		{
			private Vector2 _source;

			public DistanceComparer(Vector2 source)
			{
				_source = source;
			}

			public int Compare(Entity a, Entity b)
			{
				Vector2 ac = Helpers.RectangleCenter(a.BoundingRectangle);
				Vector2 bc = Helpers.RectangleCenter(b.BoundingRectangle);

				double ad, bd;

				ad = (ac - this._source).Length();

				bd = (bc - this._source).Length();

				if (ad == bd)
				{
					return 0;
				}
				else if (ad > bd)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}
		}

		protected bool Attack(GameTime gameTime, Vector2 direction, Weapon weapon, out bool hit)
		{
			hit = false;

			if (!this.CanAttackWithWeapon(weapon))
			{
				return false;
			}

			this.AnimationState = weapon.Melee ? AnimationState.Attack : AnimationState.AttackRanged;

			_globalCooldownExpiration = gameTime.TotalGameTime + Game.GlobalCooldown;

			_canAttack = false;
			// Both cooldowns start together: the global one ends by time in Update, and the weapon
			// one through the ContextTimer, which carries the weapon type as its context.
			_canAttackWithWeapon[weapon.Type] = false;

			var t = new ContextTimer(gameTime, TimeSpan.FromSeconds(weapon.Cooldown), AttackRecoveryCompleted, weapon.Type);
			this.PostTimer(t);

			bool melee = weapon.Melee;

			direction.Normalize();

			var source = GetAttackSource();

			List<Entity> hitEntities = null;

			if (melee)
			{
				// compute melee line seg
				var seg = new Point((int)(direction.X * weapon.Range), (int)(direction.Y * weapon.Range));

				// The bounding rectangle is stretched toward the swing. With bounds of 20 wide at
				// X=0, direction (-1,0) and range 30, seg is (-30,0), giving X=-30 and width 50.
				var rect = this.BoundingRectangle;

				// widen rectangle to seg
				if (seg.X > 0)
				{
					rect.Width += seg.X;
				}
				if (seg.X < 0)
				{
					rect.X += seg.X;
					rect.Width -= seg.X;
				}

				if (seg.Y > 0)
				{
					rect.Height += seg.Y;
				}
				if (seg.Y < 0)
				{
					rect.Y += seg.Y;
					rect.Height -= seg.Y;
				}

				hitEntities = this.FindCollidingEntities(null, Helpers.BoundingBoxFromRectangle(rect), this, false);

			}
			else
			{
				var seg = direction;
				seg.Normalize();
				seg = Vector2.Multiply(seg, weapon.Range);

				for (int i = 0; i < weapon.ProjectilesPerShot; i++)
				{
					Vector2 thisSeg = seg;

					if (weapon.Spread != 0)
					{
						// Each projectile turns by a random angle between -Spread/2 and +Spread/2
						// radians about the z axis.
						var angle = (Helpers.Random.NextDouble() - 0.5) * weapon.Spread;
						thisSeg = Vector2.Transform(thisSeg, Matrix.CreateFromAxisAngle(new Vector3(0, 0, 1), (float)angle));
					}

					var ray = new Ray(Helpers.Vector2to3(source), Helpers.Vector2to3(thisSeg));
					var rayTraced = this.FindCollidingEntities(null, ray, this);

					// Ray results from each projectile are merged into one list.
					if (hitEntities != null && rayTraced != null)
					{
						foreach (var re in rayTraced)
						{
							hitEntities.Add(re);
						}
					}
					else
					{
						hitEntities = rayTraced;
					}

					this.Game.TemporaryEntityCache.CreateBulletTracer(gameTime, source, source + thisSeg);

					// A shot that ends on nothing leaves a hole in the ground where it lands.
					if (rayTraced.Count == 0)
					{
						var holeSize = new Vector2(16, 16);
						this.Game.TemporaryEntityCache.CreateHole(gameTime, Helpers.RectangleFromPositionAndSize(source + thisSeg - holeSize / 2, holeSize));
					}
				}
			}

			// Without a list the attack still counts as made.
			if (hitEntities == null)
			{
				return true;
			}

			// hit entities damaged by punch through, damage colliding living entities, then walls
			int punchThroughCount = weapon.PunchThrough + 1;

			if (punchThroughCount > 0)
			{
				// sort entities by distance from source
				hitEntities.Sort(new DistanceComparer(source));
			}

			// apply punch through to living entities, and wall detection to both
			foreach (var e in hitEntities)
			{
				var hitEntity = e as LivingEntity;
				if (hitEntity != null)
				{
					// Entities that are not LivingEntity are passed over without using up
					// punch-through.
					if (punchThroughCount == 0)
					{
						// stop
						break;
					}

					var hitCenter = Helpers.RectangleCenter(hitEntity.BoundingRectangle);

					// check for stuff between source and enemy
					var hitPoint = hitCenter - source;
					// The ray's direction is the full offset to the target's centre, so an
					// intersection distance of 1 or less means an impermeable box lies between the
					// source and that centre.
					Ray ray = new Ray(Helpers.Vector2to3(source), Helpers.Vector2to3(hitPoint));

					bool stopped = false;

					foreach (var w in this.Game.Entities)
					{
						if (w.NotPermeable)
						{
							var boxes = w.GetBounds(false);

							foreach (var box in boxes)
							{
								var dist = ray.Intersects(box);

								if (dist != null && dist <= 1)
								{
									stopped = true;
									break;
								}
							}
						}
					}

					// A blocked target takes no damage and uses up no punch-through.
					if (!stopped)
					{
						// passed walls

						hitEntity.TakeDamage(gameTime, this, weapon.Damage);

						hit = true;

						punchThroughCount--;
					}
				}

			}

			return true;
		}

		protected virtual Vector2 GetAttackSource()
		{
			// These are fractions of the visual bounds picked by facing. Facing Right with bounds
			// 32×48 at (100,200) gives (132, 219.2); an unmatched direction keeps (0.5, 0.25).
			var ax = 0.5f;
			var ay = 0.25f;

			var facing = Helpers.VectorDirection(this.FacingDirection);

			switch (facing)
			{
				case Direction.Up:
					ax = 0.5f;
					ay = -0.1f;
					break;
				case Direction.Left:
					ax = 0.0f;
					ay = 0.4f;
					break;
				case Direction.Right:
					ax = 1.0f;
					ay = 0.4f;
					break;
				case Direction.Down:
					ax = 0.5f;
					ay = 0.7f;
					break;
			}

			var br = GetVisualBounds();
			return new Vector2(br.X + br.Width * ax, br.Y + br.Height * ay);
		}

		private void AttackRecoveryCompleted(GameTime gameTime, Object context)
		{
			// The context is the WeaponType passed to the ContextTimer in Attack.
			_canAttackWithWeapon[(WeaponType) context] = true;
			_canAttack = true;
		}

		/// <summary>
		/// Values written out with the entity and restored when it is loaded.
		/// </summary>
		public class LivingEntitySerializableState : AdditionalSerializableEntityState
		{
			public int Health;
			public int MaxHealth;
			public Faction Faction;

			public WeaponType PrimaryWeapon;

			public int Bullets;
		}

		private LivingEntitySerializableState _serializableState;

		private int _invincibleCount;

		/// <summary>
		/// Game units walked between two footprints.
		/// </summary>
		private const float StrideLength = 30;
		/// <summary>
		/// Movement counted toward the next footprint; _leftFoot flips at each print.
		/// </summary>
		private float _stride;
		private bool _leftFoot;

		private bool _canAttack;
		private TimeSpan _globalCooldownExpiration;
		/// <summary>
		/// Per-weapon readiness; false while that weapon's cooldown timer runs.
		/// </summary>
		private Dictionary<WeaponType, bool> _canAttackWithWeapon;
	}
}
