/*
 * Concrete round that loads the bullet texture into a sprite and passes it with the start position
 * to Ammunition.LoadContent, which leaves it dead, then tags it as a bullet.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class Bullet : Ammunition
    {
        public Bullet(ContentManager content, Vector2 position)
        {
            LoadContent(new AnimatedSprite(content.Load<Texture2D>("Weapons//bullet"), 0, 0, 12, 5, 1), position);
            bulletType = BulletType.bullet;
        }
    }
}
