/*
 * Save form of an entity: a shared bag of common fields, the short name of its runtime type, and
 * an array of type-specific extra state objects. Subclasses such as Wall add their own extra state
 * when saving and fetch it back by exact type when restoring.
 */
using System;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public class SerializableEntityState
    {
        public AnimationState State;
        public int Id;
        public Vector2 Position;
        public PaintOrder PaintOrder;
        public Vector2 Size;
        public EntityClass EntityClass;
        public Faction Faction;
        public bool Incorporeal;
        public bool NotPermeable;
        public string Name;
        public float Speed;
        public Vector2 FacingDirection;
        public EntityPainter Painter;
        public EntityPainter OverlayPainter;
    }
    public class SerializedEntity
    {
        /// <summary>
        /// Stores entityType.Name, the short name without its namespace.
        /// </summary>
        public SerializedEntity(SerializableEntityState state, Type entityType, AdditionalSerializableEntityState[] extraState)
        {
            State = state;
            TypeName = entityType.Name;
            AdditionalEntityState = extraState;
        }
        /// <summary>
        /// Leaves all three properties null.
        /// </summary>
        public SerializedEntity()
        {
        }

        public SerializableEntityState State { get; set; }
        public string TypeName { get; set; }
        public AdditionalSerializableEntityState[] AdditionalEntityState { get; set; }

        /// <summary>
        /// Returns the first extra state whose runtime type equals type exactly, so subclasses of
        /// type do not match; returns null when nothing matches or when the array is null.
        /// </summary>
        public AdditionalSerializableEntityState GetAdditionalState(Type type)
        {
            if (AdditionalEntityState != null)
                foreach (AdditionalSerializableEntityState extra in AdditionalEntityState)
                    if (extra.GetType() == type)
                        return extra;
            return null;
        }
    }
}
