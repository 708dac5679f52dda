/*
 * Paints an entity with a flipbook chosen by animation set, the entity's animation state and its
 * facing direction, keeping playback in a FlipbookState held in the caller's cache object. Draw
 * creates that state on first use, falls back to the right-facing animation with a mirror flag,
 * applies the shared tint effects and tells the entity when playback crosses a boundary.
 * GetVisualBounds reads the cached state, or an entity passed as the cache, to measure the current
 * or first frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace MustEatBrains
{
    public class FlipbookEntityPainter : EntityPainter
    {
        public StyleId _color;
        public AnimationId _animationSet;

        public FlipbookEntityPainter(AnimationId animationSet, StyleId color)
        {
            _animationSet = animationSet;
            _color = color;
        }

        public FlipbookEntityPainter()
        {
        }


        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, Entity entity, ref object cache)
        {
            FlipbookState flipbookState = cache as FlipbookState;
            // A missing or foreign cache is replaced, so playback position carries between frames
            // only while the caller keeps the same cache object.
            if (flipbookState == null)
            {
                flipbookState = new FlipbookState();
                cache = flipbookState;
            }

            bool flip = false;
            Direction direction = entity.FacingDirection.VectorDirection();
            Flipbook animation = entity.Game.GameContent.GetFlipbook(_animationSet, entity.AnimationState, direction);

            // With no flipbook for this direction, the right-facing one is reused and mirrored
            // when the entity faces Left or Up; Down uses it unmirrored.
            if (animation == null)
            {
                animation = entity.Game.GameContent.GetFlipbook(_animationSet, entity.AnimationState, Direction.Right);
                flip = direction == Direction.Left || direction == Direction.Up;
            }

            flipbookState.Animation = animation;

            Color color = Styles.GetColor(_color);
            EntityPainterHelper.ProcessDrawEffects(gameTime, entity, ref color);

            bool wasBoundary;
            flipbookState.Draw(spriteBatch, gameTime, entity.Game.TransformIntoScreenSpace(entity.BoundingRectangle), color, flip, out wasBoundary);

            // The boundary flag comes from FlipbookState.Draw and is reported to the entity
            // through AnimationCompleted.
            if (wasBoundary)
            {
                entity.AnimationCompleted();
            }
        }


        public override Rectangle GetVisualBounds(Rectangle position, object cache)
        {
            Flipbook animation = null;
            Frame initialFrame = null;

            FlipbookState flipbookState = cache as FlipbookState;
            if (flipbookState != null)
            {
                animation = flipbookState.Animation;
                initialFrame = flipbookState.CurrentFrame;
            }

            // Before any Draw the cache may be the entity itself, in which case the right-facing
            // animation's first frame is measured.
            if (animation == null)
            {
                Entity entity = cache as Entity;
                if (entity != null)
                {
                    animation = entity.Game.GameContent.GetFlipbook(_animationSet, entity.AnimationState, Direction.Right);
                    if (animation != null)
                    {
                        initialFrame = animation.Frames[0];
                    }
                }
            }

            // With nothing to measure, the given position is returned unchanged.
            if (animation == null)
            {
                return position;
            }

            return animation.GetVisualBounds(position, initialFrame);
        }
    }
}
