/*
 * A breakable barrel that explodes when its health, starting at 50, reaches zero, when it lands
 * after falling faster than 1 per frame, or when it falls onto a living enemy. Bullets from the
 * player's current weapon and nearby live explosions wear its health down. Each blast it causes is
 * inserted at the front of the level's explosion list, which every barrel scans.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Centroid
{
    class NukeBarrel : Item
    {

        AnimatedSprite      asBarrel;
        int                 iHealth;
        Vector2             v2Origin;
        Explosion           explosion;
        Vector2 previousVelocity;
        float fTimer = 0;

        public NukeBarrel(ContentManager content, Vector2 position, Level level)
        {
            Alive = true;
            v2Position = position;
            iHealth = 50;
            asBarrel = new AnimatedSprite(content.Load<Texture2D>("Items//nukebarrel"),
                0, 0, 47, 60, 2);
            explosion = new Explosion(content, false);
            LoadContent(asBarrel, position, 0, level);
        }

        public override void Update(GameTime gt, Level level, Player player)
        {
            base.Update(gt, level, player);

            base.Update(true, true, gt);
            fTimer += gt.ElapsedGameTime.Milliseconds;

            if (Alive)
            {
                // Center of the current frame, using integer halves: a barrel at (100,200) with a
                // 47x60 frame gives (123,230).
                v2Origin = new Vector2(v2Position.X + (asBarrel.FrameWidth / 2), v2Position.Y + (asBarrel.FrameHeight / 2));

                // Shows the damaged frame at half health or below.
                if (iHealth <= 25) asBarrel.Frame = 1;
                else asBarrel.Frame = 0;

                if (iHealth <= 0)
                {
                    Kill();
                    explosion.Explode(gt, v2Origin, Level);
                    level.explosions.Insert(0, explosion);
                }

                // previousVelocity is last frame's velocity, stored at the end of Update. It still
                // holds the falling speed on the frame the barrel lands. A barrel that went off above
                // does not go off again.
                if (previousVelocity.Y > 1f && Grounded && Alive)
                {
                    Kill();
                    explosion.Explode(gt, v2Origin, Level);
                    level.explosions.Insert(0, explosion);
                }
                
                // Check if bullets have collided with barrel.
                if (player.CurWeapon != null)
                {
                    foreach (Ammunition ammo in player.CurWeapon.bullets)
                    {
                        if (ammo.Alive)
                        {
                            if (BoundingBox.Intersects(ammo.BoundingBox))
                            {
                                ammo.Kill();
                                // Each hit removes the weapon's Damage. A missile also adds its
                                // own explosion at the bullet's position, which the explosion loop
                                // below can count against this barrel in the same frame.
                                iHealth -= player.CurWeapon.Damage;
                                if (ammo.bulletType == Ammunition.BulletType.missile)
                                {
                                    Explosion tempExp = new Explosion(level.Content, false);
                                    tempExp.Explode(gt, new Vector2(ammo.Position.X, ammo.Position.Y), Level);
                                    level.explosions.Insert(0,tempExp);
                                }
                            }
                        }
                    }
                }

                foreach (Enemy e in level.enemies)
                {
                    if (e.Alive)
                    {
                        // Check if barrel crashes on top of enemy
                        if (previousVelocity.Y > 1f)
                        {
                            if (Vector2.Distance(v2Position, e.Position) <= 100)
                            {
                                if (BoundingBox.Intersects(e.BoundingRectangle))
                                {
                                    e.TakeDamage(25);
                                    Kill();
                                    explosion.Explode(gt, v2Origin, Level);
                                    level.explosions.Insert(0, explosion);
                                }
                            }
                        }
                    }
                }
                
                foreach (Explosion exp in level.explosions)
                {
                    // Check if near another explosion.
                    if (exp.Alive)
                    {
                        // Each live explosion within its blast radius of the center takes 10
                        // health per frame, so staying in one blast for three frames costs 30.
                        if (Vector2.Distance(v2Origin, exp.Position) < exp.BlastRadius)
                            iHealth -= 10;
                    }
                }

            }

            // Stored even after the barrel dies; the landing and crush checks read it on the next
            // frame.
            previousVelocity = v2Velocity;
        }

        
    }
}
