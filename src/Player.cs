/*
 * Drives the player character: it loads a set of 64-pixel sprite sheets, equips a starting weapon
 * chosen by index, and on each Update works out speed, damage flicker, death, arm aim and weapon
 * placement before picking the sprites to show. Update runs three switches in a fixed order. The
 * overall State picks the leg state and some side-arm sprites, the ArmState picks the aim and
 * side-arm sprites and keeps the weapon active and facing, and the LegState picks the leg sprite.
 * Other code sets CurState, Facing and ArmRotation and calls Jump, Throw, GrabWeapon or Damage;
 * Draw then renders whatever sprites Update chose. Once health reaches zero the alive branch stops
 * running, and only GetRotation keeps tilting the body.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Centroid
{
    class Player : GameObject
    {
        /// <summary>
        /// asSideArm, asArmAim and asLegs are slots that Update re-points at one of the preloaded
        /// sprites below each frame, so setting a property on them changes whichever sprite they
        /// currently reference; asBody is never reassigned.
        /// </summary>
        AnimatedSprite asBody, asSideArm, asArmAim, asLegs;

        AnimatedSprite asOneHandedAim, asTwoHandedAim;
        AnimatedSprite asUnarmMoveLeft, asUnarmMoveRight, asOneArmMoveLeft, asOneArmMoveRight, asArmStand;
        AnimatedSprite asArmThrowLeft, asArmThrowRight;
        AnimatedSprite asWalkLeft, asWalkRight, asStand, asJump;

        /// <summary>
        /// Both points are recomputed each alive Update from the arm rotation: the hand sits 16 px
        /// from the shoulder pivot, and the projectile point sits 18 px on the opposite side.
        /// </summary>
        Vector2 v2HandPosition;
        Vector2 v2ProjectilePosition;
        int iHealth;
        bool bAlive;
        /// <summary>
        /// bFlickerOn starts a 500 ms damage blink cycle driven by fFlicker; bFlicker is true in
        /// the alternate 50 ms slices where Draw skips the player.
        /// </summary>
        bool bFlicker, bFlickerOn;
        float fFlicker;
        bool bActiveweapon;


        /// <summary>
        /// rCollisionRect is exposed through the property; rRect is rebuilt each alive Update as a
        /// 22 by 64 box at the top-left position.
        /// </summary>
        Rectangle rRect, rCollisionRect;
        public Rectangle CollisionRectangle
        {
            get { return rCollisionRect; }
            set {rCollisionRect = value; }
        }

        Weapon curweapon;
        float fReloadTimer;
        float fArmRotation;
        /// <summary>
        /// Grows each Update by ElapsedGameTime.Milliseconds raised to 1.31 and is reset on a
        /// grounded Jump; Jump keeps adding lift only while it is at most 280.
        /// </summary>
        float fJumpTime;

        /// <summary>
        /// Update's arm switch reads this state. Throwing moves to ProjectileHanded when its
        /// animation reaches the last frame, and Reload has no behaviour in the switch.
        /// </summary>
        public enum ArmState
        {
            OneHanded,
            TwoHanded,
            Empty,
            Throwing,
            ProjectileHanded,
            Reload,
        }


        public ArmState CurArmState
        {
            get { return eArmState; }
            set { eArmState = value; }
        }
        ArmState eArmState;

        enum LegState
        {
            StandLeft,
            StandRight,
            WalkLeft,
            WalkRight,
            Jump,
            CrouchLeft,
            CrouchRight,
        }
        LegState eLegState;

        /// <summary>
        /// The LookBehind values walk one way while facing the other: Update sets Facing to UpRight
        /// for WalkingLeftLookBehind and to UpLeft for WalkingRightLookBehind.
        /// </summary>
        public enum State
        {
            WalkingLeft,
            WalkingLeftLookBehind,
            WalkingRight,
            WalkingRightLookBehind,
            Crouched,
            Standing,
            Jumping,
            Reloading,
            Dead
        }

        public State CurState
        {
            get { return eCurState; }
            set { eCurState = value; }
        }

        State eCurState;
        Vector2 v2Origin;

        public int Health
        {
            get { return iHealth; }
            set { iHealth = value; }
        }

        int iFacing = Direction.Right;
        /// <summary>
        /// Up variants are not vertical aiming. In this class they mark the look-behind walks, so
        /// most checks treat UpLeft like Left and UpRight like Right, while the jump-leg frame and
        /// knockback choice pair them the opposite way.
        /// </summary>
        public static class Direction { public const int Right = 0, Left = 1, UpRight = 2, UpLeft = 3; }

        public float ArmRotation
        {
            get { return fArmRotation; }
            set { fArmRotation = value; }
        }

        public Vector2 HandPosition
        {
            get { return v2HandPosition; }
            set { v2HandPosition = value; }
        }

        public Vector2 Position
        {
            get { return v2Position; }
            set { v2Position = value; }
        }

        /// <summary>
        /// The getter returns the absolute centre (position plus offset), but the setter stores
        /// only the offset, so reading after writing does not return the written value.
        /// </summary>
        public Vector2 Origin
        {
            get { return v2Position + v2Origin; }
            set { v2Origin = value; }
        }

        public int Facing
        {
            get { return iFacing; }
            set { iFacing = value; }
        }

        public Weapon CurWeapon
        {
            get { return curweapon; }
            set { curweapon = value; }
        }

        int weaponIndex;

        public bool Hit = false;

        public bool Alive
        {
            get { return bAlive; }
            set { bAlive = value; }
        }

        public bool ActiveWeapon
        {
            get { return bActiveweapon; }
            set { bActiveweapon = value; }
        }

        public int WeaponIndex
        {
            get { return weaponIndex; }
            set { weaponIndex = value; }
        }

        /// <summary>
        /// Set each Update from the held weapon type and used to clamp horizontal velocity: 3.5 for
        /// two-handed, 4.25 for other held weapons, 5.5 with no active weapon.
        /// </summary>
        float maxSpeed = 4.25f;
        public float JumpPower = 18.0f;

        /// <summary>
        /// Health starts at 100 and the player starts Standing. The weapon index picks the starting
        /// weapon; any index outside 1 to 12 leaves the player unarmed in ArmState.Empty.
        /// </summary>
        public Player(ContentManager content, Vector2 position, float mass, Level level, int weaponIndex)
        {
            bAlive = true;
            bFlicker = false;
            bFlickerOn = false;

            asBody = new AnimatedSprite(content.Load<Texture2D>("Player//asBody"), 0, 0, 64, 64, 2);

            asArmAim = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asOneHandAim"), 0, 0, 64, 64, 2);

            asLegs = new AnimatedSprite(content.Load<Texture2D>("Player//Legs//asStand"), 0, 0, 64, 64, 2);

            asSideArm = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asArmStand"), 0, 0, 64, 64, 2);

            asStand = new AnimatedSprite(content.Load<Texture2D>("Player//Legs//asStand"), 0, 0, 64, 64, 2);
            asJump = new AnimatedSprite(content.Load<Texture2D>("Player//Legs//asJump"), 0, 0, 64, 64, 2);

            asWalkLeft = new AnimatedSprite(content.Load<Texture2D>("Player//Legs//asWalkLeft"), 0, 0, 64, 64, 8);
            asWalkLeft.FrameLength = 1.0f / 16.0f;

            asWalkRight = new AnimatedSprite(content.Load<Texture2D>("Player//Legs//asWalkRight"), 0, 0, 64, 64, 8);
            asWalkRight.FrameLength = 1.0f / 16.0f;

            asArmStand = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asArmStand"), 0, 0, 64, 64, 2);

            asUnarmMoveLeft = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asUnarmLeft"), 0, 0, 64, 64, 8);
            asUnarmMoveLeft.FrameLength = 1.0f / 8.0f;

            asUnarmMoveRight = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asUnarmRight"), 0, 0, 64, 64, 8);
            asUnarmMoveRight.FrameLength = 1.0f / 8.0f;

            asOneArmMoveLeft = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asOneHandArmLeft"), 0, 0, 64, 64, 8);
            asOneArmMoveLeft.FrameLength = 1.0f / 16.0f;

            asOneArmMoveRight = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asOneHandArmRight"), 0, 0, 64, 64, 8);
            asOneArmMoveRight.FrameLength = 1.0f / 16.0f;

            asOneHandedAim = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asOneHandAim"), 0, 0, 64, 64, 2);
            asTwoHandedAim = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asTwoHandAim"), 0, 0, 64, 64, 2);

            asArmThrowLeft = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asArmThrowLeft"), 0, 0, 64, 64, 6);
            asArmThrowLeft.FrameLength = 0.041675f;
            asArmThrowLeft.IsAnimating = true;

            asArmThrowRight = new AnimatedSprite(content.Load<Texture2D>("Player//Arms//asArmThrowRight"), 0, 0, 64, 64, 6);
            asArmThrowRight.FrameLength = 0.041675f;
            asArmThrowRight.IsAnimating = true;

            v2Position = position;
            iHealth = 100;
            v2Origin = new Vector2(32.0f, 32.0f);

            // Every sprite starts with its pivot at (32, 32), the centre of a 64 by 64 frame;
            // Update later overrides the aim sprite's origin per facing and arm state.
            asArmAim.Origin = asSideArm.Origin = asArmStand.Origin = asStand.Origin = asLegs.Origin =
            asBody.Origin = asOneArmMoveLeft.Origin = asOneArmMoveRight.Origin = asOneHandedAim.Origin =
            asTwoHandedAim.Origin = asJump.Origin = asWalkLeft.Origin = asWalkRight.Origin = asArmAim.Origin =
            asUnarmMoveLeft.Origin = asUnarmMoveRight.Origin = asArmThrowLeft.Origin = asArmThrowRight.Origin = v2Origin;

            switch (weaponIndex)
            {
                //Starting weapons
                case 1: curweapon = new Pistol(content, Vector2.Zero, level);
                    eArmState = ArmState.OneHanded; 
                    bActiveweapon = true;
                    break;
                case 2: curweapon = new Uzi(content, Vector2.Zero, level); 
                    eArmState = ArmState.OneHanded;
                    bActiveweapon = true;
                    break;
                case 3: curweapon = new Shotgun(content, Vector2.Zero, level);
                    eArmState = ArmState.TwoHanded;
                    bActiveweapon = true;
                    break;
                case 4: curweapon = new Rifle(content, Vector2.Zero, level);
                    eArmState = ArmState.TwoHanded;
                    bActiveweapon = true;
                    break;
                case 5: curweapon = new RocketLauncher(content, Vector2.Zero, level);
                    eArmState = ArmState.TwoHanded;
                    bActiveweapon = true;
                    break;
                case 6: curweapon = new Grenade(content, Vector2.Zero, level);
                    eArmState = ArmState.ProjectileHanded;
                    bActiveweapon = true;
                    break;
                //pickup weapons
                case 7: curweapon = new GoldenPistol(content, Vector2.Zero, level);
                    eArmState = ArmState.OneHanded;
                    bActiveweapon = true;
                    break;
                case 8: curweapon = new GoldenUzi(content, Vector2.Zero, level);
                    eArmState = ArmState.OneHanded;
                    bActiveweapon = true;
                    break;
                case 9: curweapon = new GoldenShotgun(content, Vector2.Zero, level);
                    eArmState = ArmState.TwoHanded;
                    bActiveweapon = true;
                    break;
                case 10: curweapon = new GoldenRifle(content, Vector2.Zero, level);
                    eArmState = ArmState.TwoHanded;
                    bActiveweapon = true;
                    break;
                // Cases 11 and 12 do not set bActiveweapon, so it keeps its default false until
                // Update's arm-state switch sets it true for the TwoHanded or ProjectileHanded
                // state.
                case 11: curweapon = new GoldenLauncher(content, Vector2.Zero, level);
                    eArmState = ArmState.TwoHanded;
                    break;
                case 12: curweapon = new GoldenGrenade(content, Vector2.Zero, level);
                    eArmState = ArmState.ProjectileHanded;
                    break;
                default: curweapon = null;
                    eArmState = ArmState.Empty;
                    bActiveweapon = false;
                    break;
            }
            
            eCurState = State.Standing;

            // Hands the base class a 22 by 64 box that starts 22 px into the 64-wide frame, along
            // with mass, position and level.
            LoadContent(mass, v2Position, new Rectangle(22, 0, 22, 64), level);
        }

        public void Update(GameTime gametime)
        {
            base.Update(true, true, gametime);
            // Raising the frame's milliseconds to 1.31 makes the jump window frame-rate dependent:
            // a 16 ms frame adds about 37.8, so the 280 limit in Jump passes after roughly 8 such
            // frames.
            fJumpTime += (float)Math.Pow(gametime.ElapsedGameTime.Milliseconds, 1.31);

            // With a weapon active, the speed cap follows the weapon type; when no weapon is
            // active the cap rises to 5.5.
            if(bActiveweapon)
            {
                if (curweapon != null)
                {
                    if (curweapon.weaponType == Weapon.WeaponType.OneHanded)
                        maxSpeed = 4.25f;
                    else if (curweapon.weaponType == Weapon.WeaponType.TwoHanded)
                        maxSpeed = 3.5f;

                    else
                        maxSpeed = 4.25f;
                }
            }
            else maxSpeed = 5.5f;

            // The threshold checks run in ascending order and each later one overrides the earlier
            // ones. For example, at fFlicker 275 the 250 check sets true and the 300 check has not
            // fired, so the player is hidden. At 500 the cycle resets and turns itself off.
            if (bFlickerOn)
            {
                fFlicker += gametime.ElapsedGameTime.Milliseconds;

                if(fFlicker >= 50.0f)
                    bFlicker = true;

                if(fFlicker >= 100.0f)
                    bFlicker = false;

                if(fFlicker >= 150.0f)
                    bFlicker = true;

                if(fFlicker >= 200.0f)
                    bFlicker = false;

                if(fFlicker >= 250.0f)
                    bFlicker = true;

                if(fFlicker >= 300.0f)
                    bFlicker = false;

                if(fFlicker >= 350.0f)
                    bFlicker = true;

                if(fFlicker >= 400.0f)
                    bFlicker = false;

                if(fFlicker >= 450.0f)
                    bFlicker = true;

                if (fFlicker >= 500.0f)
                {
                    bFlicker = false;
                    fFlicker = 0.0f;
                    bFlickerOn = false;
                }

            }
            

            fReloadTimer += gametime.ElapsedGameTime.Milliseconds;
            v2Velocity.X = MathHelper.Clamp(v2Velocity.X, -maxSpeed, maxSpeed);
            // Damage can drive health negative; clamping here brings it to 0 so the death check
            // below catches it on this Update.
            iHealth = (int)MathHelper.Clamp(iHealth, 0.0f, 100.0f);

            // The death sound plays only on the first dead Update because bAlive is cleared. The
            // dropping and tilting steps repeat every later Update, and the alive branch below no
            // longer runs.
            if (iHealth <= 0)
            {
                if (bAlive)
                {
                    CentroidGame.sfxAudio.PlaySound("playerdeath");
                    bAlive = false;
                }
                eCurState = State.Jumping;
                DropWeapon();
                GetRotation();
            }


            if (bAlive)
            {
                asBody.Update(gametime);
                asArmAim.Update(gametime);
                asSideArm.Update(gametime);
                asLegs.Update(gametime);

                // An outside ArmRotation is applied only while a weapon is active; both the sprite
                // rotation and the stored value are then limited to plus or minus a quarter turn.
                if (bActiveweapon)
                    asArmAim.Rotation = fArmRotation;
                
                asArmAim.Rotation = MathHelper.Clamp(asArmAim.Rotation, -MathHelper.PiOver2, MathHelper.PiOver2);
                
                fArmRotation = MathHelper.Clamp(asArmAim.Rotation, -MathHelper.PiOver2, MathHelper.PiOver2);

                // Facing right with rotation 0 puts the hand at position plus (48, 30) and the
                // projectile point at position plus (14, 30); facing left mirrors both offsets.
                if (iFacing == Direction.Left || iFacing == Direction.UpLeft)
                {
                    v2HandPosition.X = (v2Position.X + 32) + (float)(Math.Cos(asArmAim.Rotation) * -(16));
                    v2HandPosition.Y = (v2Position.Y + 30) + (float)(Math.Sin(asArmAim.Rotation) * -16);

                    v2ProjectilePosition = v2Position + new Vector2(32, 30) + new Vector2((float)Math.Cos(asArmAim.Rotation) * 18, (float)Math.Sin(asArmAim.Rotation) * 18);

                    if (eArmState == ArmState.OneHanded || eArmState == ArmState.TwoHanded ||
                        eArmState == ArmState.ProjectileHanded)
                        asArmAim.Frame = 1;

                    asBody.Frame = 1;
                }


                if (iFacing == Direction.Right || iFacing == Direction.UpRight)
                {
                    v2HandPosition.X = (v2Position.X + 32) + (float)(Math.Cos(asArmAim.Rotation) * (16));
                    v2HandPosition.Y = (v2Position.Y + 30) + (float)(Math.Sin(asArmAim.Rotation) * 16);

                    v2ProjectilePosition = v2Position + new Vector2(32, 30) + new Vector2((float)Math.Cos(asArmAim.Rotation) * -18, (float)Math.Sin(asArmAim.Rotation) * -18);
                    if (eArmState == ArmState.OneHanded || eArmState == ArmState.TwoHanded ||
                        eArmState == ArmState.ProjectileHanded)
                        asArmAim.Frame = 0;
                    
                    asBody.Frame = 0;
                }

                // Projectile weapons follow the projectile point and the others follow the hand.
                // The weapon also gets the arm's rotation each frame and reloads automatically
                // when its clip is empty and reserve bullets remain.
                if (curweapon != null)
                {
                    if (bActiveweapon)
                    {
                        if (curweapon.weaponType == Weapon.WeaponType.Projectile)
                            curweapon.v2Position= v2ProjectilePosition;

                        else curweapon.v2Position = v2HandPosition;
                        curweapon.v2MuzzlePosition += v2Velocity;
                        curweapon.Active = true;
                        curweapon.Grounded = true;
                        curweapon.Rotation = asArmAim.Rotation;
                        if (curweapon.iBulletsInClip == 0 && curweapon.iTotalBullets > 0)
                            Reload();
                    }

                    else
                        curweapon.Active = false;
                }


                // Being airborne overrides any state the caller set, so the Jumping branch below
                // runs every frame the player is off the ground.
                if (!Grounded)
                    eCurState = State.Jumping;

                switch (eCurState)
                {
                    case State.Standing:
                        asLegs.IsAnimating = false;
                        asSideArm.IsAnimating = false;
                        // Only plain Left or Right facing changes the leg state; with an Up
                        // facing, eLegState keeps its previous value.
                        if (iFacing == Direction.Left)
                            eLegState = LegState.StandLeft;

                        if (iFacing == Direction.Right)
                            eLegState = LegState.StandRight;
                        break;

                    case State.WalkingLeft:
                        eLegState = LegState.WalkLeft;
                        asLegs.IsAnimating = true;
                        asSideArm.IsAnimating = true;
                        break;

                    case State.WalkingRight:
                        eLegState = LegState.WalkRight;
                        asLegs.IsAnimating = true;
                        asSideArm.IsAnimating = true;
                        break;

                    case State.WalkingLeftLookBehind:
                        iFacing = Direction.UpRight;
                        asBody.Frame = 1;
                        eLegState = LegState.WalkLeft;
                        asLegs.IsAnimating = true;
                        asSideArm.IsAnimating = true;
                        break;

                    case State.WalkingRightLookBehind:
                        asBody.Frame = 0;
                        iFacing = Direction.UpLeft;
                        eLegState = LegState.WalkRight;
                        asLegs.IsAnimating = true;
                        asSideArm.IsAnimating = true;
                        break;
                    // While airborne the side arm is forced to a one-arm walk sheet at frame 0.
                    // Its row switches to the second 64-pixel row while moving down (positive Y)
                    // and back to the top row otherwise.
                    case State.Jumping:
                        asLegs.IsAnimating = false;
                        asSideArm.IsAnimating = false;
                        eLegState = LegState.Jump;
                        if (iFacing == Direction.Left || iFacing == Direction.UpLeft)
                        {
                            asBody.Frame = 1;
                            asSideArm = asOneArmMoveLeft;
                            asSideArm.Frame = 0;
                        }

                        else
                        {
                            asSideArm = asOneArmMoveRight;
                            asSideArm.Frame = 0;
                            asBody.Frame = 0;
                        }

                        if (v2Velocity.Y > 0 && !Grounded)
                        {
                            asOneArmMoveLeft.FrameY = 64;
                            asOneArmMoveRight.FrameY = 64;
                        }

                        else
                        {
                            asOneArmMoveLeft.FrameY = 0;
                            asOneArmMoveRight.FrameY = 0;
                        }
                        break;

                    case State.Reloading:
                        break;

                    case State.Dead:
                        break;
                }
                
                // Runs after the State switch, so its choice of asSideArm for standing or walking
                // replaces the one the State switch made.
                switch (eArmState)
                {
                    case ArmState.OneHanded:
                        asArmAim = asOneHandedAim;
                        if (iFacing == Direction.Right || iFacing == Direction.UpRight)
                            asArmAim.Origin = new Vector2(34, 27);

                        if (iFacing == Direction.Left || iFacing == Direction.UpLeft)
                            asArmAim.Origin = new Vector2(45, 27);

                        bActiveweapon = true;

                        // One-handed is the only handed case that checks for a missing weapon
                        // before setting its facing and active flag.
                        if (curweapon != null)
                        {
                            if (iFacing == Direction.Left || iFacing == Direction.UpLeft)
                                curweapon.Facing = Direction.Left;

                            else curweapon.Facing = Direction.Right;
							
                            curweapon.Active = true;
                        }


                        if (eCurState == State.Standing)
                        {
                            asSideArm = asArmStand;
                            if (iFacing == Direction.Right)
                                asSideArm.Frame = 1;

                            else if (iFacing == Direction.Left)
                                asSideArm.Frame = 0;
                        }

                        if (eCurState == State.WalkingLeft || eCurState == State.WalkingLeftLookBehind)
                        {
                            asSideArm = asOneArmMoveLeft;
                        }

                        if (eCurState == State.WalkingRight || eCurState == State.WalkingRightLookBehind)
                        {
                            asSideArm = asOneArmMoveRight;
                        }
                        break;

                    case ArmState.TwoHanded:
                        asArmAim = asTwoHandedAim;
                        if (iFacing == Direction.Right || iFacing == Direction.UpRight)
                            asArmAim.Origin = new Vector2(34, 27);

                        if (iFacing == Direction.Left || iFacing == Direction.UpLeft)
                            asArmAim.Origin = new Vector2(45, 27);

                        bActiveweapon = true;

                        if (iFacing == Direction.Left || iFacing == Direction.UpLeft)
                            curweapon.Facing = Direction.Left;

                        else curweapon.Facing = Direction.Right;

                        curweapon.Active = true;

                        break;

                    // Throw puts the arm in this state; the aim sprite animates until it reaches
                    // its last frame, then the next Update resets it through ProjectileHanded.
                    case ArmState.Throwing:
                        bActiveweapon = true;
                        curweapon.Active = true;
                        asArmAim.IsAnimating = true;
                        if (iFacing == Direction.Right || iFacing == Direction.UpRight)
                        {
                            curweapon.Facing = Direction.Right;
                            asArmAim.Origin = new Vector2(32, 27);
                        }

                        else if (iFacing == Direction.Left || iFacing == Direction.UpLeft)
                        {
                            curweapon.Facing = Direction.Left;
                            asArmAim.Origin = new Vector2(30, 27);
                        }

                        if (asArmAim.Frame == asArmAim.FrameCount - 1)
                        {
                            eArmState = ArmState.ProjectileHanded;
                        }

                        break;

                    // Stopping the animation and resetting the frame act on the sprite held from
                    // the previous frame before the slot is re-pointed to the throw sheet for the
                    // current facing.
                    case ArmState.ProjectileHanded:
                        bActiveweapon = true;
                        curweapon.Active = true;
                        asArmAim.IsAnimating = false;
                        asArmAim.Frame = 0;
                        if (iFacing == Direction.Right || iFacing == Direction.UpRight)
                        {
                            curweapon.Facing = Direction.Right;
                            asArmAim = asArmThrowRight;
                            asArmAim.Origin = new Vector2(32, 27);
                        }

                        else if (iFacing == Direction.Left || iFacing == Direction.UpLeft)
                        {
                            curweapon.Facing = Direction.Left;
                            asArmAim = asArmThrowLeft;
                            asArmAim.Origin = new Vector2(30, 27);
                        }
                        break;

                    case ArmState.Reload:
                        break;

                    // Unarmed arms follow the walk direction; in the look-behind states they still
                    // use the sheet for the direction of travel.
                    case ArmState.Empty: //No Weapon Case
                        if (eCurState == State.Standing)
                        {
                            asSideArm.IsAnimating = false;
                            asSideArm = asArmStand;
                            if (iFacing == Direction.Right)
                                asSideArm.Frame = 1;

                            else if (iFacing == Direction.Left)
                                asSideArm.Frame = 0;
                        }

                        if (eCurState == State.WalkingLeft || eCurState == State.WalkingLeftLookBehind)
                        {
                            asSideArm.IsAnimating = true;
                            asSideArm = asUnarmMoveLeft;
                        }

                        if (eCurState == State.WalkingRight || eCurState == State.WalkingRightLookBehind)
                        {
                            asSideArm.IsAnimating = true;
                            asSideArm = asUnarmMoveRight;
                        }

                        break;
                }

                switch (eLegState)
                {
                    case LegState.StandLeft:
                        asLegs = asStand;
                        asLegs.Frame = 1;
                        break;

                    case LegState.StandRight:
                        asLegs = asStand;
                        asLegs.Frame = 0;
                        break;

                    case LegState.WalkLeft:
                        asLegs = asWalkLeft;
                        break;

                    case LegState.WalkRight:
                        asLegs = asWalkRight;
                        break;

                    // Left and UpRight give frame 1, Right and UpLeft give frame 0. Since UpRight
                    // is set while walking left, the legs follow the travel direction and not the
                    // look direction. Row 64 is chosen while moving down.
                    case LegState.Jump:
                        {
                            asLegs = asJump;
                            if (iFacing == Direction.Left || iFacing == Direction.UpRight)
                            {
                                asLegs.Frame = 1;
                            }

                            if (iFacing == Direction.Right || iFacing == Direction.UpLeft)
                            {
                                asLegs.Frame = 0;
                            }

                            if (v2Velocity.Y > 0)
                                asLegs.FrameY = 64;

                            else asLegs.FrameY = 0;
                        }
                        break;

                    case LegState.CrouchLeft:
                        break;
                    case LegState.CrouchRight:
                        break;
                }

                rRect = new Rectangle((int)v2Position.X, (int)v2Position.Y, 22, 64);

            }
        }

        /// <summary>
        /// Tints every sprite instance, including whatever the three slot fields currently point
        /// at, so the colour persists across later sprite swaps.
        /// </summary>
        public void SetColor(Color theColor)
        {
            asBody.Color = asLegs.Color = asJump.Color = asStand.Color =
            asArmAim.Color = asWalkLeft.Color = asWalkRight.Color = asSideArm.Color =
            asArmStand.Color = asOneHandedAim.Color = asOneArmMoveLeft.Color = asOneArmMoveRight.Color =
            asTwoHandedAim.Color = asArmThrowLeft.Color = asArmThrowRight.Color = asUnarmMoveLeft.Color = asUnarmMoveRight.Color = theColor;
        }

        /// <summary>
        /// Nothing is drawn during a flicker-off slice. The body draws at the centre (position plus
        /// 32, 32), the aim arm at the shoulder (position plus 32, 30) only with an active weapon,
        /// and the side arm only when unarmed or one-handed.
        /// </summary>
        public void Draw(SpriteBatch sb)
        {
            if (!bFlicker)
            {
                asBody.Draw(sb, v2Position + v2Origin, false);
                if (bActiveweapon)
                {
                    //Make sure weapon is being drawn in the right position
                    asArmAim.Draw(sb, new Vector2(v2Position.X + 32, v2Position.Y + 30), false);
                    
                }

                asLegs.Draw(sb, v2Position + asLegs.Origin, false);

                if (eArmState == ArmState.Empty || eArmState == ArmState.OneHanded)
                    asSideArm.Draw(sb, v2Position + asSideArm.Origin, false);
            }
        }

        /// <summary>
        /// The index is saved after DropWeapon, since DropWeapon resets it to 0. Any weapon type
        /// that is not one- or two-handed is held as a projectile.
        /// </summary>
        public void GrabWeapon(Weapon weapon)
        {
            // Dropping first releases any held weapon at the player's centre and clears the index.
            // bActiveweapon stays false here until the next Update's arm switch sets it for the
            // new handed state.
            DropWeapon();
            weaponIndex = weapon.weaponIndex;
            curweapon = weapon; 
            CentroidGame.sfxAudio.PlaySound("equip");
            if(weapon.weaponType == Weapon.WeaponType.OneHanded)
                eArmState = ArmState.OneHanded;

            else if(weapon.weaponType == Weapon.WeaponType.TwoHanded)
                eArmState = ArmState.TwoHanded;

            else eArmState = ArmState.ProjectileHanded;
        }

        /// <summary>
        /// The index is cleared even when no weapon is held. A held weapon is deactivated and moved
        /// horizontally to the player's centre X, while its Y stays where the hand last put it.
        /// </summary>
        public void DropWeapon()
        {
            weaponIndex = 0;
            if (curweapon != null)
            {   
                eArmState = ArmState.Empty;
                curweapon.Active = false;
                curweapon.v2Position.X = Origin.X;
                bActiveweapon = false;
                curweapon = null;
            }
        }

        /// <summary>
        /// Holding the jump repeatedly lifts the player while fJumpTime is at most 280. Touching
        /// the ground resets that window, and the sound plays only on the grounded call. A force.Y
        /// of 18 gives an upward acceleration of about 42.8.
        /// </summary>
        public void Jump(Vector2 force)
        {
            bool bJumped = false; 
            
            if (Grounded)
            {
                bJumped = true;
                fJumpTime = 0;
            }
            
            if (fJumpTime <= 280)
            {
                eCurState = State.Jumping;
                v2Acceleration.Y = -(float)Math.Pow(force.Y, 1.3f);
                v2Acceleration.X = force.X;
                if(bJumped)
                    CentroidGame.sfxAudio.PlaySound("jump");
            }
        }

        /// <summary>
        /// Unlike Jump, this sets horizontal velocity directly instead of acceleration, so the
        /// sideways push takes effect immediately.
        /// </summary>
        public void Bounce(Vector2 force)
        {
            eCurState = State.Jumping;
            v2Acceleration.Y = -force.Y;
            v2Velocity.X = force.X;
        }

        public void Reload()
        {
            if(curweapon != null)
                curweapon.Reload();
        }


        /// <summary>
        /// Health may go below zero here; Update clamps it and runs the death path. Flicker starts
        /// only if the player survives, but the knockback applies either way.
        /// </summary>
        public void Damage(int amount)
        {
            CentroidGame.sfxAudio.PlaySound("hurt"); 
            iHealth -= amount;
            if (iHealth > 0)
                bFlickerOn = true;

            // Right and UpLeft push the player left, while Left and UpRight push right; given the
            // look-behind pairing, this pushes against the direction of travel.
            if (Facing == Direction.Right || Facing == Direction.UpLeft)
                Bounce(new Vector2(-5.0f, 20));
            else
                Bounce(new Vector2(5.0f, 20));
        }

        /// <summary>
        /// This method requires a held weapon. A throw starts only once the rate-of-fire timer has
        /// elapsed, the clip is not empty and no reload is under way.
        /// </summary>
        public void Throw(GameTime gt)
        {
            // The weapon fires at once; the Throwing arm animation that Update plays afterwards is
            // only visual.
            if (curweapon.Timer >= curweapon.RateofFire && curweapon.iBulletsInClip > 0 && curweapon.ReloadTimer >= 1000)
            {
                eArmState = ArmState.Throwing;
                curweapon.Fire(gt);
            }
        }

        /// <summary>
        /// Called only after death: on the ground the body, legs and side arm are turned a quarter
        /// turn. In the air they tilt toward the direction of travel at 60 percent of its angle.
        /// </summary>
        private void GetRotation()
        {
            if (Grounded)
            {
                asBody.Rotation = MathHelper.PiOver2;
                asLegs.Rotation = MathHelper.PiOver2;
                asSideArm.Rotation = MathHelper.PiOver2;
            }

            else
            {
                // For any nonzero velocity the normalized heading has length 1, so the length test
                // passes.
                Vector2 v2Heading = Vector2.Normalize(v2Velocity);
                if (v2Heading.Length() > .6f)
                {
                    // Facing left negates the heading so the tilt is mirrored; falling straight
                    // down while facing right gives atan2(1, 0) times 0.6, about 0.94 radians.
                    if (Facing == Direction.Left)
                    {
                        asBody.Rotation = (float)Math.Atan2(-v2Heading.Y, -v2Heading.X) * 0.6f;
                        asLegs.Rotation = (float)Math.Atan2(-v2Heading.Y, -v2Heading.X) * 0.6f;
                        asSideArm.Rotation = (float)Math.Atan2(-v2Heading.Y, -v2Heading.X) * 0.6f;
                    }

                    else
                    {
                        asBody.Rotation = (float)Math.Atan2(v2Heading.Y, v2Heading.X) * 0.6f;
                        asLegs.Rotation = (float)Math.Atan2(v2Heading.Y, v2Heading.X) * 0.6f;
                        asSideArm.Rotation = (float)Math.Atan2(v2Heading.Y, v2Heading.X) * 0.6f;
                    }
                }

            }
        }

    }
}
