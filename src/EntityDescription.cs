using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// One thing placed on a map: its kind, name, place and size, up to three arguments whose
    /// meaning depends on the kind (see MapHelper), and the colour it is painted with.
    /// </summary>
    public class EntityDescription : ICloneable
    {
        public EntityType Type;
        public string Name;
        public Vector2 Location;
        public Vector2 Size;
        public int Argument1;
        public int Argument2;
        public int Argument3;
        public StyleId Style;

        public EntityDescription(EntityType type)
            : this(type, type.ToString(), Vector2.Zero, Vector2.Zero)
        { }

        public EntityDescription(EntityType type, string name, Vector2 location, Vector2 size, int argument1 = 0, int argument2 = 0, int argument3 = 0, StyleId style = StyleId.SceneryColor)
        {
            Type = type;
            Name = name;
            Location = location;
            Size = size;
            Argument1 = argument1;
            Argument2 = argument2;
            Argument3 = argument3;
            Style = style;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
