/*
 * Pickup objects. Item holds a sprite, an amount and a hit box that follows the sprite frame while
 * the item is alive, and Kill hides the item by emptying that box. AmmoBox loads its own texture
 * and marks itself alive. On each Update it runs the GameObject physics step and refills the
 * player's current weapon when the player touches the box, has an active weapon and is below that
 * weapon's maximum ammo.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Centroid
{
class Item : GameObject
{
    private AnimatedSprite asBox;
    private int itemAmount = 0;
    private Rectangle rRect;
    private bool bAlive;

    public int Amount { get { return itemAmount; } }
    public bool Alive { get { return bAlive; } set { bAlive = value; } }
    public Rectangle BoundingBox { get { return rRect; } }

    public void LoadContent(AnimatedSprite sprite, Vector2 position, int amount, Level level)
    {

        asBox = sprite;
        itemAmount = amount;

        // Hands the position to the GameObject loader at scale 1.0, with bounds covering one full
        // sprite frame.
        LoadContent(1.0f, position, new Rectangle(0, 0, sprite.FrameWidth, sprite.FrameHeight), level);
    }
    public virtual void Update(GameTime gameTime, Level level, Player player)
    {

        if(bAlive)
        {
            asBox.Update(gameTime);
            // The hit box follows the position every frame while the item is alive, so a moving
            // item stays hittable where it is drawn.
            rRect = new Rectangle
                    ((int)v2Position.X, 
                     (int)v2Position.Y,
                     asBox.FrameWidth,
                     asBox.FrameHeight);
        }
    }  
    public void Draw(SpriteBatch sb)
    {
        if(bAlive)
        asBox.Draw(sb, v2Position);
    }
    public void Kill()
    {
        bAlive = false;
        // An empty rectangle makes later Intersects tests fail, so a collected box cannot be
        // picked up again.
        rRect = Rectangle.Empty;
    }
}
class AmmoBox : Item
{
    private AnimatedSprite asAmmo;
    Texture2D t2dAmmo;

    public AmmoBox(ContentManager content,Vector2 position, Level level)
    {
        t2dAmmo = content.Load<Texture2D>("Items//ammobox");
        
        asAmmo = 
            new AnimatedSprite(t2dAmmo,0,0,
                               t2dAmmo.Width,
                               t2dAmmo.Height,1);
        // Alive must be true before the first Update, because Item's Update and Draw skip all work
        // while it is false.
        Alive = true;
        LoadContent(asAmmo, position, 50, level);

    }

    public override void Update(GameTime gameTime, Level level,Player player)
    {
        if (Alive)
        {
            base.Update(gameTime, level,player);
            Update(true, true, gameTime);
        
            if (player.ActiveWeapon)
            {
                if (BoundingBox.Intersects(player.BoundingRectangle))
                {
                    if (player.CurWeapon.iTotalBullets < player.CurWeapon.iMaxBullets)
                    {
                        // The box refills the weapon to its maximum instead of adding Amount.
                        // Example: with a maximum of 50 and 30 bullets held, it adds 20 and shows
                        // "Ammo +20".
                        int addedAmmo = (player.CurWeapon.iMaxBullets - player.CurWeapon.iTotalBullets);

                        player.Level.textemitter.AddTextParticles(1, "Ammo +" + addedAmmo);
                        player.Level.textColor = Color.DarkBlue;
                        player.Level.textemitter.EmitUp(gameTime, v2Position, 0.1f, TimeSpan.FromMilliseconds(1000));

                        // The box is killed inside the same check that grants the ammo, so it
                        // gives ammo once and then disappears.
                        Kill();
                        player.CurWeapon.iTotalBullets += addedAmmo;
                        CentroidGame.sfxAudio.PlaySound("equip");

                    }
                }
            }
        }
    }
}
}
