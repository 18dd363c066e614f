/*
 * Loads a level from a text grid in which each character becomes a tile and may also spawn the
 * player, an enemy, a weapon or an item, with the tile set and backdrop layers chosen by the
 * campaign level number. Each frame, Update moves every entity and resolves hits between bullets,
 * acid, enemies, tiles and the player, keeps effect and particle lists bounded, and recomputes the
 * score parts. Draw then scrolls and zooms the camera and renders the backdrop, the tiles and the
 * entities. ScrollCamera, called from Draw, sets rViewportRect, and the next Update uses that
 * rectangle to decide what to update or kill. The constructor must load the main grid before
 * shards or boss tiles, because those loops take their bounds from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Centroid
{
    /// <summary>
    /// A uniform grid of tiles with collections of items and enemies.
    /// The level owns the player and controls the game's win and lose
    /// conditions as well as scoring.
    /// </summary>
    class Level : IDisposable
    {
        /// <summary>
        /// Layers with an index up to this value are drawn in the background pass, before the
        /// world, and higher ones after the entities. With three layers (0 to 2), all of them go in
        /// the background pass.
        /// </summary>
        private const int EntityLayer = 2;
        private const int PointsPerSecond = 5;

        /// <summary>
        /// The left clamp for the camera's X position. It stays at 0 except on level 30, where it
        /// is eased toward the boss arena once the player enters it.
        /// </summary>
        float minCameraPositionX = 0;

        /// <summary>
        /// Set once when the player crosses into the level 30 boss arena. It keeps the wall
        /// closing, the music switch and the sprite copy in ScrollCamera from running again.
        /// </summary>
        bool bBoss = false;

        private GraphicsDevice graphics;

        /// <summary>
        /// Indexed [x, y], so the first dimension is the column count that Width reports and the
        /// second is the row count that Height reports.
        /// </summary>
        public Tile[,] tiles;
        /// <summary>
        /// Filled only for levels past 29. It is drawn behind the main tiles, but GetCollision
        /// reads only the main grid, so these tiles never block anything.
        /// </summary>
        private Tile[,] backgroundTiles;

        /// <summary>
        /// New explosions are inserted at index 0. UpdateExplosions trims the entry at index 5, so
        /// the newest five are kept.
        /// </summary>
        public List<Explosion> explosions = new List<Explosion>();

        /// <summary>
        /// Capped in UpdateAcid, which drops the first entry once the count reaches 30.
        /// </summary>
        public List<Acid> acid = new List<Acid>();

        /// <summary>
        /// Trimmed in UpdateProjectiles by dropping the first entry whenever the count exceeds 30.
        /// </summary>
        public List<Projectile> projectiles = new List<Projectile>();

        /// <summary>
        /// (-1, -1) lies outside the grid, because every tile coordinate is zero or more.
        /// </summary>
        static readonly Point InvalidPosition = new Point(-1, -1);

        // other
        private Layer[] layers;

        /// <summary>
        /// Its first pass is applied only to the background-layer batch in Draw, not to the world
        /// pass.
        /// </summary>
        private Effect backgroundLightFx;

        // Entities in the level.
        public Trapezoid trapezoid;
        /// <summary>
        /// Colour for the general text emitter in Draw. Shard text is always drawn black.
        /// </summary>
        public Color textColor = Color.Black;

        public List<Enemy> enemies = new List<Enemy>();

        private string tileSet;

        private Player player;

        /// <summary>
        /// Update trims this emitter to one particle, so a new text popup quickly replaces the
        /// previous one.
        /// </summary>
        public ParticleEmitter textemitter;
        /// <summary>
        /// Trimmed to five particles per frame in Update. The blood and block emitters are capped
        /// at twenty each, and the centroid blood emitter at forty.
        /// </summary>
        public ParticleEmitter shardtextemitter;
        public ParticleEmitter bloodemitter;
        public ParticleEmitter blockemitter;
        public ParticleEmitter centroidbloodemitter;

        public List<Weapon> weapons = new List<Weapon>();
        private List<Item> items = new List<Item>();

        /// <summary>
        /// Milliseconds since the player last took contact or acid damage. Contact damage can only
        /// land once this reaches 500, which gives a half-second grace period after each hit.
        /// </summary>
        public float hitTimer = 0;

        private Point exit = InvalidPosition;

        /// <summary>
        /// The world-space top-left corner of the start tile. StartNewLife puts the player back
        /// here.
        /// </summary>
        private Vector2 start;
        public Player Player
        {
            get { return player; }
            set { player = value; }
        }

        // Scoring
        private int score = 0;
        /// <summary>
        /// Accumulates rounded weapon damage times the difficulty multiplier for each bullet that
        /// hits an enemy, alongside score.
        /// </summary>
        private int killScore;
        /// <summary>
        /// Recomputed every frame in Update from the HUD clock, and likewise healthScore from the
        /// player's health.
        /// </summary>
        private int timeScore;
        private int healthScore;
        private int shardScore;

        public int Score
        {
            get { return score; }
            set { score = value; }
        }

        public int KillScore
        {
            get { return killScore; }
            set { killScore = value; }
        }

        public int TimeScore
        {
            get { return timeScore; }
            set { timeScore = value; }
        }

        public int HealthScore
        {
            get { return healthScore; }
            set { healthScore = value; }
        }

        public int ShardScore
        {
            get { return shardScore; }
            set { shardScore = value; }
        }

        /// <summary>
        /// A per-level content manager. Dispose unloads everything loaded through it, so the
        /// level's textures and effects go away with the level.
        /// </summary>
        private ContentManager content;
        public ContentManager Content
        {
            get { return content; }
        }

        private SpriteFont font;

        /// <summary>
        /// The seed is the current clock second, 0 to 59, so only sixty distinct random sequences
        /// are possible.
        /// </summary>
        Random random = new Random(DateTime.Now.Second);

        /// <summary>
        /// The top-left corner of the unzoomed view, in world pixels. It is moved by ScrollCamera
        /// and read by DrawTiles and the camera matrix.
        /// </summary>
        private Vector2 cameraPosition;

        private float cameraZoom = 1.0f;
        /// <summary>
        /// Widens the camera's horizontal clamp on both sides by this many pixels. It is eased
        /// toward the target of the current zoom state.
        /// </summary>
        private float zoomOffset = 0.0f;

        /// <summary>
        /// Each state pairs a zoom target with an offset target in UpdateZoom: Small is 1 and 0,
        /// Medium is 1.15 and 83, Large is 1.3 and 147.
        /// </summary>
        public enum ZoomState
        {
            Small, Medium, Large
        }
        public ZoomState zoomState = ZoomState.Small;

        /// <summary>
        /// The camera view padded by 256 pixels on every side. It is recomputed in ScrollCamera
        /// during Draw. Until the first Draw it is the default empty rectangle, so the culling
        /// checks in Update skip enemies and items and kill acid and bullets.
        /// </summary>
        public Rectangle rViewportRect;

        #region Loading

        /// <summary>
        /// Constructs a new level.
        /// </summary>
        /// <param name="serviceProvider">
        /// The service provider that will be used to construct a ContentManager.
        /// </param>
        /// <param name="path">
        /// The absolute path to the level file to be loaded.
        /// </param>
        public Level(IServiceProvider serviceProvider, string path)
        {
            // Taken from the game's static device rather than from the service provider.
            graphics = CentroidGame.graphics.GraphicsDevice;

            // Create a new content manager to load content used just by this level.
            content = new ContentManager(serviceProvider, "Content");

            // Both text emitters start with "!" as their text and use LoadParticleText instead of
            // a texture.
            textemitter = new ParticleEmitter(Vector2.Zero, "!");
            textemitter.LoadParticleText();

            shardtextemitter = new ParticleEmitter(Vector2.Zero, "!");
            shardtextemitter.LoadParticleText();

            centroidbloodemitter = new ParticleEmitter(Vector2.Zero, content.Load<Texture2D>("Particles//centroidblood"));
            centroidbloodemitter.LoadParticleTexture();

            bloodemitter = new ParticleEmitter(Vector2.Zero, content.Load<Texture2D>("Particles//blood"));
            bloodemitter.LoadParticleTexture();



            // background layers
            layers = new Layer[3];

            // Below 10 uses the woods set, 10 to 19 the city set, and 20 or more the crater set.
            // Each branch fixes the tile-texture folder, the lighting effect and all three
            // backdrop layers.
            if (Campaign.LevelCount < 10)
            {
                tileSet = "Woods/";
                backgroundLightFx = content.Load<Effect>("Effects//woodslighting");

                // Allocate the  layers
                layers[0] = new Layer(Content, 1, "Backgrounds/woodsbackground_2", 0.2f);
                layers[1] = new Layer(Content, 1, "Backgrounds/woodsbackground_1", 0.5f);
                layers[2] = new Layer(Content, 1, "Backgrounds/woodsbackground_0", 0.8f);
            }
             else if(Campaign.LevelCount >= 10 && Campaign.LevelCount < 20)
            {
                tileSet = "City/";
                backgroundLightFx = content.Load<Effect>("Effects//citylighting");

                // Allocate the  layers
                layers[0] = new Layer(Content, 1, "Backgrounds/citynightbackground_2", 0.2f);
                layers[1] = new Layer(Content, 1, "Backgrounds/citynightbackground_1", 0.5f);
                layers[2] = new Layer(Content, 1, "Backgrounds/citynightbackground_0", 0.8f);
            }
            else 
            {
                tileSet = "Crater/";
                backgroundLightFx = content.Load<Effect>("Effects//craterlighting");

                // Allocate the  layers
                if(Campaign.LevelCount <= 29) layers[0] = new Layer(Content, 1, "Backgrounds/crater_0", 0f);
                else layers[0] = new Layer(Content, 1, "Backgrounds/woodsbackground_2", 0.2f);
                layers[1] = new Layer(Content, 1, "Backgrounds/crater_1", 0.5f);
                layers[2] = new Layer(Content, 1, "Backgrounds/crater_2", 0.8f);
            }

            // Particle Emitters
            blockemitter = new ParticleEmitter(Vector2.Zero, content.Load<Texture2D>("Particles/" + tileSet + "brokenblock"));
            blockemitter.LoadParticleTexture();

            // LoadTiles must run first: LoadShards and LoadBackgroundTiles loop over Width and
            // Height, which read the main grid. The shard file is numbered one below the level, so
            // level 5 reads s_4.txt.
            LoadTiles(path);
            LoadShards(string.Format("Content/Levels/Shards/s_{0}.txt", Campaign.LevelCount - 1));

            // tileSet changes only after the main grid is loaded, so the main tiles keep crater
            // textures and only the Boss.txt background tiles load from the Meteor folder. A '1'
            // in Boss.txt would throw, because the player already exists.
            if (Campaign.LevelCount > 29)
            {
                tileSet = "Meteor/";
                LoadBackgroundTiles("Content/Levels/Boss.txt");
                
            }

            foreach (Enemy e in enemies)
            {
                // The cast applies to Position.X alone, so this is the integer tile column modulo
                // the frame count. For example, an enemy in column 7 with a 4-frame animation
                // starts on frame 3, which staggers neighbouring enemies' animations.
                e.AnimatedSprite.Frame = (int)e.Position.X / Tile.Width % e.AnimatedSprite.FrameCount;
            }

            // base score
            score = Campaign.Score;
            killScore = 0;

            font = content.Load<SpriteFont>("HUD//scorefont");

            zoomState = ZoomState.Small;
        }

        /// <summary>
        /// Iterates over every tile in the structure file and loads its
        /// appearance and behavior. This method also validates that the
        /// file is well-formed with a player start point.
        /// </summary>
        /// <param name="path">
        /// The absolute path to the level file to be loaded.
        /// </param>
        private void LoadTiles(string path)
        {
            // Load the level and ensure all of the lines are the same length.
            int width;
            List<string> lines = new List<string>();
            using (StreamReader reader = new StreamReader(path))
            {
                // The first line fixes the expected width. An empty file makes line null here, so
                // reading Length throws.
                string line = reader.ReadLine();
                width = line.Length;
                while (line != null)
                {
                    lines.Add(line);
                    if (line.Length != width)
                        throw new Exception(string.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                    line = reader.ReadLine();
                }
            }

            // Allocate the tile grid.
            tiles = new Tile[width, lines.Count];

            // Loop over every tile position,
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    // to load each tile.
                    char tileType = lines[y][x];
                    // Spawn characters register their entity as a side effect and leave a blank
                    // passable tile in the grid.
                    tiles[x, y] = LoadTile(tileType, x, y);
                }
            }

            // Verify that the level has a beginning.
            if (Player == null)
                throw new NotSupportedException("A level must have a starting point.");

        }

        /// <summary>
        /// Reads an overlay grid in which only '!' marks matter: each adds a shard item at that
        /// tile, and every other character is ignored. The loops use the main grid's Width and
        /// Height, so this file needs at least as many rows and columns as the level, and any extra
        /// are never read.
        /// </summary>
        private void LoadShards(string path)
        {
            // Load the level and ensure all of the lines are the same length.
            int width;
            List<string> lines = new List<string>();
            using (StreamReader reader = new StreamReader(path))
            {
                string line = reader.ReadLine();
                width = line.Length;
                while (line != null)
                {
                    lines.Add(line);
                    if (line.Length != width)
                        throw new Exception(string.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                    line = reader.ReadLine();
                }
            }
 
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    // Indexed [y][x]: rows are lines and columns are characters, matching the tile
                    // grid's [x, y] order.
                    char tileType = lines[y][x];
                    if (tileType == '!') 
                        LoadShard(x, y);
                }
            }
        }

        /// <summary>
        /// Builds the backdrop tile grid through the same character mapping as the main level. Its
        /// loops are bounded by the main grid's size, not by this file's, so Boss.txt must be at
        /// least that large. Spawn characters in it would add real entities to the level.
        /// </summary>
        private void LoadBackgroundTiles(string path)
        {
            // Load the level and ensure all of the lines are the same length.
            int width;
            List<string> lines = new List<string>();
            using (StreamReader reader = new StreamReader(path))
            {
                string line = reader.ReadLine();
                width = line.Length;
                while (line != null)
                {
                    lines.Add(line);
                    if (line.Length != width)
                        throw new Exception(string.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                    line = reader.ReadLine();
                }
            }

            // Allocate the tile grid.
            backgroundTiles = new Tile[width, lines.Count];

            // Loop over every tile position,
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    // to load each tile.
                    char tileType = lines[y][x];
                    backgroundTiles[x, y] = LoadTile(tileType, x, y);
                }
            }
        }

        /// <summary>
        /// Maps one level character to a tile. Block characters choose a sprite and a collision
        /// mode. Spawn characters hand off to a loader that creates the entity and returns an empty
        /// passable tile. Any unlisted character throws, with its grid position in the message.
        /// </summary>
        private Tile LoadTile(char tileType, int x, int y)
        {
            switch (tileType)
            {
                // Blank space
                case '.':
                    return new Tile(null, TileCollision.Passable);

                // Platforms
                case '-':
                    return LoadTile("Platform", TileCollision.Platform);
                case '~':
                    return LoadTile("Platform2", TileCollision.MovingPlatform);

                // Block Series
                case '*':
                    return LoadTile("BreakableBlock", TileCollision.Breakable);
                case '#':
                    return LoadTile("BlockCenter", TileCollision.Impassable);
                case '@':
                    // Draws the solid block centre but lets everything pass through, so the block
                    // is only decoration.
                    return LoadTile("BlockCenter", TileCollision.Passable);
                case 'T':
                    return LoadTile("BlockTop", TileCollision.Impassable);
                case 'L':
                    return LoadTile("BlockLeft", TileCollision.Impassable); 
                case 'R':
                    return LoadTile("BlockRight", TileCollision.Impassable);
                case 'B':
                    return LoadTile("BlockBottom", TileCollision.Impassable);
                case '(':
                    return LoadTile("BlockCornerTopLeft", TileCollision.Impassable);
                case ')':
                    return LoadTile("BlockCornerTopRight", TileCollision.Impassable);
                case '<':
                    return LoadTile("BlockCornerBottomLeft", TileCollision.Impassable);
                case '>':
                    return LoadTile("BlockCornerBottomRight", TileCollision.Impassable);
                case '[':
                    return LoadTile("BlockCapLeft", TileCollision.Impassable);
                case ']':
                    return LoadTile("BlockCapRight", TileCollision.Impassable);
                case 'V':
                    return LoadTile("BlockCapBottom", TileCollision.Impassable);
                case '^':
                    return LoadTile("BlockCapTop", TileCollision.Impassable);
                case '"':
                    return LoadTile("BlockLeftRight", TileCollision.Impassable);
                case '=':
                    return LoadTile("BlockTopBottom", TileCollision.Impassable);

                // Exit Sign
                case 'E':
                    return LoadTile("exitsign", TileCollision.Passable);

                #region Enemy Spawns

                case 'C':
                    return LoadEnemyTile(x, y, "centroid");
                case 'G':
                    return LoadEnemyTile(x, y, "gruboid");
                case 'D':
                    return LoadEnemyTile(x, y, "dingloid");
                case 'M':
                    return LoadEnemyTile(x, y, "megatroid");
                case 's':
                    return LoadEnemyTile(x, y, "stingoid");
                case 'F':
                    return LoadEnemyTile(x, y, "flingoid");
                case 'z':
                    return LoadEnemyTile(x, y, "bomboid");
                case 't':
                    return LoadEnemyTile(x, y, "trapezoid");
                #endregion

                #region Weapons
                // Weapons
                case 'P':
                    return LoadWeaponTile(x, y, "pistol");
                case 'U':
                    return LoadWeaponTile(x, y, "uzi");
                case 'S':
                    return LoadWeaponTile(x, y, "shotgun");
                case 'r':
                    return LoadWeaponTile(x, y, "assaultrifle");
                case 'l':
                    return LoadWeaponTile(x, y, "rocketlauncher");
                case 'Q':
                    return LoadWeaponTile(x, y, "grenade");
                #endregion

                #region Golden Weapon Spawns
                // Gold
                case 'p':
                    return LoadWeaponTile(x, y, "goldenpistol");
                case 'u':
                    return LoadWeaponTile(x, y, "goldenuzi");
                case 'n':
                    return LoadWeaponTile(x, y, "goldenshotgun");
                case 'f':
                    return LoadWeaponTile(x, y, "goldenrifle");
                case 'g':
                    return LoadWeaponTile(x, y, "goldenlauncher");
                case 'q':
                    return LoadWeaponTile(x, y, "goldengrenade");
                #endregion

                #region Item Spawns
                // Item Boxes
                case '1':
                    // '1' is the only way the player is created, and a second '1' throws in
                    // LoadStartTile.
                    return LoadStartTile(x, y);
                case 'J':
                    return LoadItemTile(x, y, "jumpbox");
                case 'A':
                    return LoadItemTile(x, y, "ammobox");
                case 'H':
                    return LoadItemTile(x, y, "healthbox");
                case 'b':
                    return LoadItemTile(x, y, "nukebarrel");
                    #endregion

                default:
                    throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
            }
        }

        private Tile LoadTile(string name, TileCollision collision)
        {
            // Textures resolve as "Tiles/" plus the current tileSet folder plus the name, so the
            // same character draws differently in each tile set. The sprite frame is one tile in
            // size.
            return new Tile(new AnimatedSprite(Content.Load<Texture2D>("Tiles/" + tileSet + name),0,0,Tile.Width,Tile.Height,3), collision);
        }

        /// <summary>
        /// Loads a tile with a random appearance.
        /// </summary>
        /// <param name="baseName">
        /// The content name prefix for this group of tile variations. Tile groups are
        /// name LikeThis0.png and LikeThis1.png and LikeThis2.png.
        /// </param>
        /// <param name="variationCount">
        /// The number of variations in this group.
        /// </param>
        private Tile LoadVarietyTile(string baseName, int variationCount, TileCollision collision)
        {
            // Next(variationCount) returns 0 to variationCount - 1, so a count of 3 picks one of
            // the names baseName0, baseName1 or baseName2.
            int index = random.Next(variationCount);
            return LoadTile(baseName + index, collision);
        }


        /// <summary>
        /// Instantiates a player, puts him in the level, and remembers where to put him when he is resurrected.
        /// </summary>
        private Tile LoadStartTile(int x, int y)
        {
            if (Player != null)
                throw new NotSupportedException("A level may only have one starting point.");

            // The start is the tile's top-left corner in pixels, not its centre.
            start = new Vector2(GetBounds(x, y).X, GetBounds(x, y).Y);
            // The player's starting weapon comes from campaign data. If there is one, it joins the
            // weapons list so that it is updated and drawn with the pickups.
            player = new Player(Content, start, 5, this, Campaign.data._weaponIndex);
            if (player.CurWeapon != null) weapons.Add(player.CurWeapon);

            // The camera starts at the left edge, 450 pixels above the player. ScrollCamera later
            // clamps and eases it.
            cameraPosition = new Vector2(0, player.Position.Y - 450);

            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Instantiates an enemy and puts him in the level.
        /// </summary>
        private Tile LoadEnemyTile(int x, int y, string spriteSet)
        {
            // Enemies are placed at their tile's top-left corner.
            Vector2 position = new Vector2(GetBounds(x, y).X, GetBounds(x, y).Y);

            if (spriteSet == "centroid")
                enemies.Add(new Centroid(content, position, MathHelper.Lerp(-0.2f, -0.15f, (float)random.NextDouble()), true, this));

            if (spriteSet == "stingoid")
                enemies.Add(new Stingoid(content, position, MathHelper.Lerp(-0.1f, -0.15f, (float)random.NextDouble()), true, this));

            if (spriteSet == "flingoid")
                enemies.Add(new Flingoid(content, position, MathHelper.Lerp(-0.25f, -0.3f, (float)random.NextDouble()), true, this));

            if (spriteSet == "gruboid")
                enemies.Add(new Gruboid(content, position, 0.0f, false, this));

            if (spriteSet == "dingloid")
                enemies.Add(new Dingloid(content, position, MathHelper.Lerp(-0.1f, -0.15f, (float)random.NextDouble()), true, this));

            if (spriteSet == "megatroid")
                enemies.Add(new Megatroid(content, position, -0.08f, true, this));

            if (spriteSet == "bomboid")
                enemies.Add(new Bomboid(content, position, -0.09f, true, this));

            if (spriteSet == "trapezoid")
            {
                // Shifted 32 pixels left of its tile and also kept in the public trapezoid field,
                // so other code can reach it directly.
                trapezoid = new Trapezoid(Content, new Vector2(position.X - 32, position.Y), -0.15f, true, this);
                enemies.Add(trapezoid);
            }


            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadWeaponTile(int x, int y, string spriteSet)
        {
            // Pickups are anchored at the point GetBottomCenter returns for the tile's bounds.
            Vector2 position = GetBounds(x, y).GetBottomCenter();

            if (spriteSet == "pistol")
                weapons.Add(new Pistol(content, position, this));

            if (spriteSet == "uzi")
                weapons.Add(new Uzi(content, position, this));

            if (spriteSet == "shotgun")
                weapons.Add(new Shotgun(content, position, this));

            if (spriteSet == "assaultrifle")
                weapons.Add(new Rifle(content, position, this));

            if (spriteSet == "rocketlauncher")
                weapons.Add(new RocketLauncher(content, position, this));

            if (spriteSet == "grenade")
                weapons.Add(new Grenade(content, position, this));

            // Golden
            if (spriteSet == "goldenpistol")
                weapons.Add(new GoldenPistol(content, position, this));

            if (spriteSet == "goldenuzi")
                weapons.Add(new GoldenUzi(content, position, this));

            if (spriteSet == "goldenshotgun")
                weapons.Add(new GoldenShotgun(content, position, this));

            if (spriteSet == "goldenrifle")
                weapons.Add(new GoldenRifle(content, position, this));

            if (spriteSet == "goldenlauncher")
                weapons.Add(new GoldenLauncher(content, position, this));

            if (spriteSet == "goldengrenade")
                weapons.Add(new GoldenGrenade(content, position, this));

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadItemTile(int x, int y, string spriteSet)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();

            if (spriteSet == "ammobox")
            {
                // The boxes are shifted 13 pixels left of that anchor. The nuke barrel instead
                // uses the tile's top-left corner.
                items.Add(new AmmoBox(content, new Vector2(position.X - 13, position.Y), this));
            }
            if (spriteSet == "jumpbox")
            {
                items.Add(new JumpBox(content, new Vector2(position.X - 13, position.Y), this));
            }

            if (spriteSet == "healthbox")
            {
                items.Add(new HealthBox(content, new Vector2(position.X - 13, position.Y), this));
            }

            if (spriteSet == "nukebarrel")
            {
                items.Add(new NukeBarrel(content, new Vector2(GetBounds(x, y).X, GetBounds(x, y).Y), this));
            }

            return new Tile(null, TileCollision.Passable);
        }

        private void LoadShard(int x, int y)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();

            // Shards sit 12 pixels left of and 36 pixels above the anchor point. They go into
            // items, so they update and draw like the other pickups.
            items.Add(new Shard(content, new Vector2(position.X - 12, position.Y - 36), this));
        }

        #endregion

        #region Finishing

        /// <summary>
        /// Unloads the level content.
        /// </summary>
        public void Dispose()
        {
            // Unloads everything loaded through this level's content manager, including the tile,
            // enemy and weapon assets loaded with it.
            Content.Unload();
        }

        #endregion

        #region Bounds and collision

        /// <summary>
        /// Gets the collision mode of the tile at a particular location.
        /// </summary>
        public TileCollision GetCollision(int x, int y)
        {
            // Out-of-range columns on the left count as a wall, while anything above, below or
            // right of the grid is open. For example, x = -1 is impassable, but y = -1 or x =
            // Width is passable.
            if (x < 0)
                return TileCollision.Impassable;
            else if (y >= 0 && y < Height && x < Width)
                return tiles[x, y].Collision;
            else
                return TileCollision.Passable;
        }



        /// <summary>
        /// Gets the bounding rectangle of a tile in world space.
        /// </summary>        
        public Rectangle GetBounds(int x, int y)
        {
            // Pixel bounds of a tile, for example column 3 and row 2 start at (3 * Tile.Width, 2 *
            // Tile.Height).
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }

        #endregion

        /// <summary>
        /// Width of level measured in tiles.
        /// </summary>
        public int Width
        {
            get { return tiles.GetLength(0); }
        }

        /// <summary>
        /// Height of the level measured in tiles.
        /// </summary>
        public int Height
        {
            get { return tiles.GetLength(1); }
        }

        #region Update
        /// <summary>
        /// Updates all objects in the world, moving the layers and updating gravity.
        /// 
        /// </summary>
        public void Update(GameTime gameTime)
        {

            // ElapsedGameTime.Milliseconds is the milliseconds part of the frame time, which for
            // normal frame lengths is the whole elapsed time.
            hitTimer += gameTime.ElapsedGameTime.Milliseconds;

            // Update players
            player.Update(gameTime);

            // Blood keeps spraying every frame while the player's health is at or below zero.
            if (player.Health <= 0)
            {
                bloodemitter.AddTexturedParticles(4);
                bloodemitter.Emit(gameTime, player.Origin, new Vector2(0, -1), 0.25f,
                System.TimeSpan.FromMilliseconds(800), 0, 0.2f);
            }

            // Entities move first, and then the AI adjusts direction and jumping. Tile updates,
            // particles and effects follow, and bullet-versus-tile checks run last, so bullets
            // that struck an enemy in UpdateEnemies are handled there first.
            UpdateWeapons(gameTime);
            UpdateEnemies(gameTime);
            UpdateItems(gameTime);
            EnemyAI(gameTime);

            UpdateTiles();


            bloodemitter.Update(gameTime, true);
            blockemitter.Update(gameTime, true);
            centroidbloodemitter.Update(gameTime, true);
            textemitter.Update(gameTime, false);
            shardtextemitter.Update(gameTime, false);

            UpdateExplosions(gameTime);
            UpdateProjectiles(gameTime);
            UpdateAcid(gameTime);

            // Each check removes at most one particle, the first in the list, per frame, so an
            // emitter above its cap shrinks by one per frame.
            if (textemitter.particles.Count > 1) textemitter.particles.RemoveAt(0);
            if (shardtextemitter.particles.Count > 5) shardtextemitter.particles.RemoveAt(0);
            if (bloodemitter.particles.Count > 20) bloodemitter.particles.RemoveAt(0);
            if (blockemitter.particles.Count > 20) blockemitter.particles.RemoveAt(0);
            if (centroidbloodemitter.particles.Count > 40) centroidbloodemitter.particles.RemoveAt(0);

            CheckBulletCollision(gameTime);

            UpdateZoom();


            // Raises (2000 / seconds elapsed) times the difficulty multiplier times 10 to the
            // power 1.1. After 100 seconds at multiplier 1 this is 200^1.1, about 339, so faster
            // clears score higher.
            timeScore = (int)System.Math.Pow((2000.0 / GamePlayScreen.hud.time.TotalSeconds) 
                * (Campaign.DifficultyMultiplier*10), 1.1f);
            // Ten points per health point, so full health of 100 gives 1000.
            healthScore = this.Player.Health * 10;
        }

        private void UpdateWeapons(GameTime gameTime)
        {
            foreach (Weapon wep in weapons)
            {
                wep.Update(gameTime);
            }
        }

        private void UpdateExplosions(GameTime gameTime)
        {
            foreach (Explosion e in explosions)
            {
                e.Update(gameTime, this);
            }

            // Only the entry at index 5 is removed, one per frame. Because new explosions go in at
            // index 0, that is the sixth newest.
            if (explosions.Count > 5) explosions.RemoveAt(5);
        }

        private void UpdateAcid(GameTime gameTime)
        {
            foreach (Acid a in acid)
            {
                a.Update(this, gameTime);

                if (a.Alive)
                {
                    // Padding the rectangle by 3 pixels on each side makes acid register hits
                    // slightly before its sprite touches.
                    Rectangle rect = a.BoundingRectangle;

                    rect.Inflate(3, 3);

                    // Acid that leaves the padded view is killed, but it still runs the player and
                    // tile checks below in this pass.
                    if (!rViewportRect.Intersects(rect))
                        a.Alive = false;

                    // The cheap 80-pixel distance test gates the rectangle test. The player's
                    // CollisionRectangle is whatever UpdateEnemies last set, which is empty during
                    // the hit grace period, so acid cannot hit then.
                    if (Vector2.Distance(a.v2Position, player.Position) < 80)
                    {
                        if (player.CollisionRectangle.Intersects(rect))
                        {
                            // Missile acid also explodes on the player. Every acid hit does 5
                            // damage and restarts the grace timer.
                            if (a.bMissile == true)
                            {
                                Explosion e = new Explosion(this.Content, true);
                                e.Explode(gameTime, a.v2Position, this);
                                explosions.Insert(0, e);
                            }

                            hitTimer = 0;
                            a.Alive = false;
                            player.Damage(5);
                            bloodemitter.AddTexturedParticles(7);
                            bloodemitter.Emit(gameTime, player.Origin, new Vector2(0, -1), 0.25f,
                            System.TimeSpan.FromMilliseconds(800), 0, 0.2f);

                        }
                    }

                    // Scans the whole grid for each live acid, then narrows to tiles inside the
                    // padded view, within 80 pixels, solid, and overlapping. A tile's position is
                    // refreshed in DrawTiles only for the tiles it draws.
                    for (int i = 0; i < Width; i++)
                    {
                        for (int j = 0; j < Height; j++)
                        {
                            if (rViewportRect.Contains(GetBounds(i, j)))
                            {
                                if (Vector2.Distance(a.v2Position, tiles[i, j].position) < 80)
                                {
                                    if (GetCollision(i, j) != TileCollision.Passable)
                                    {
                                        if (GetBounds(i, j).Intersects(rect))
                                        {
                                            // Missile acid explodes and dies on any non-passable
                                            // tile, including platforms.
                                            if (a.bMissile == true)
                                            {
                                                Explosion e = new Explosion(this.Content, true);
                                                e.Explode(gameTime, a.v2Position, this);
                                                explosions.Insert(0, e);
                                                a.Alive = false;
                                            }

                                            if (GetCollision(i, j) == TileCollision.Breakable)
                                            {
                                                // Breakable tiles lose 25 health per acid hit, and
                                                // the acid dies even when it is not a missile.
                                                // Non-missile acid touching other solid tiles
                                                // survives until it is grounded or leaves the view.
                                                tiles[i, j].Health -= 25;

                                                a.Alive = false;

                                                // Debris is emitted from the tile's centre when its
                                                // health drops to zero or below.
                                                if (tiles[i, j].Health <= 0)
                                                {
                                                    blockemitter.AddTexturedParticles(4);
                                                    blockemitter.Emit(gameTime, new Vector2(tiles[i, j].position.X + Tile.Width / 2, tiles[i, j].position.Y + Tile.Height / 2), Vector2.Zero, 0.25f,
                                                                System.TimeSpan.FromMilliseconds(800), 0, 0.2f);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Remove grounded acid
                    if (a.Grounded) a.Alive = false;
                }
            }
            // Drops the first acid entry once the count reaches 30, keeping the list at most 30
            // long after each frame.
            if (acid.Count >= 30) acid.RemoveAt(0);
        }

        private void UpdateProjectiles(GameTime gameTime)
        {
            foreach (Projectile p in projectiles)
            {
                p.Update(true,true,gameTime);
            }

            if (projectiles.Count > 30) projectiles.RemoveAt(0);
        }

        private void UpdateZoom()
        {
            // Each frame closes 10 percent of the gap to the state's target. Going from Small to
            // Medium, for example, zoom moves 1 to 1.015 and offset 0 to 8.3 on the first frame,
            // and is within 10 percent of the target after about 22 frames.
            switch (zoomState)
            {
                case ZoomState.Small:
                    cameraZoom += 0.1f * (1 - cameraZoom);
                    zoomOffset += 0.1f * (0 - zoomOffset);
                    break;

                case ZoomState.Medium:
                    cameraZoom += 0.1f * (1.15f - cameraZoom);
                    zoomOffset += 0.1f * (83 - zoomOffset);
                    break;

                case ZoomState.Large:
                    cameraZoom += 0.1f * (1.3f - cameraZoom);
                    zoomOffset += 0.1f * (147 - zoomOffset);
                    break;
            }
        }

        private void UpdateTiles()
        {
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    // Only breakable tiles get a per-frame update; every other kind is static.
                    if (GetCollision(i, j) == TileCollision.Breakable)
                    {
                        tiles[i, j].Update();
                    }
                }
            }
        }

        private void UpdateEnemies(GameTime gameTime)
        {
            foreach (Enemy e in enemies)
            {
                // Contains requires the whole rectangle inside the padded view, so an enemy
                // straddling its edge is frozen. Enemies outside it neither move, hurt the player
                // nor take bullets.
                if (rViewportRect.Contains(e.BoundingRectangle))
                {

                    if (e.Alive)
                    {
                        e.Update(gameTime);

                        // An enemy whose position falls below the bottom row of the grid is
                        // killed.
                        if (e.v2Position.Y > Height * Tile.Height) e.Alive = false;


                        // During the 500 ms grace period the player's collision rectangle is
                        // emptied, and an empty rectangle intersects nothing. This also blocks
                        // acid hits, because UpdateAcid tests the same rectangle.
                        if (hitTimer >= 500) this.Player.CollisionRectangle = this.Player.BoundingRectangle;
                        else this.Player.CollisionRectangle = Rectangle.Empty;

                        if (hitTimer >= 500)
                        {
                            // Contact and bullet hits test rRect, while view culling uses
                            // BoundingRectangle.
                            if (e.rRect.Intersects(this.Player.CollisionRectangle))
                            {
                                hitTimer = 0;

                                bloodemitter.AddTexturedParticles(7);
                                // The blood sprays along the enemy's direction vector, from the
                                // player's origin.
                                bloodemitter.Emit(gameTime, player.Origin, e.v2Direction, 0.25f,
                                System.TimeSpan.FromMilliseconds(800), 0, 0.2f);

                                this.Player.Damage(e.DamageAmount);
                            }
                        }

                        #region BulletHit

                        // Only bullets of the player's current weapon are tested, so bullets from
                        // a weapon the player has switched away from are not checked here.
                        if (player.CurWeapon != null)
                            foreach (Ammunition bullet in player.CurWeapon.bullets)
                            {
                                if (bullet.Alive)
                                {
                                    if (e.rRect.Intersects(bullet.BoundingBox))
                                    {
                                        centroidbloodemitter.AddTexturedParticles(7);
                                        centroidbloodemitter.Emit(gameTime, new Vector2(bullet.Position.X, bullet.Position.Y), bullet.Direction, 0.25f,
                                        System.TimeSpan.FromMilliseconds(800), 0, 0.2f);

                                        bullet.Kill();
                                        // Points are awarded for each bullet that hits, not for
                                        // each kill. For example, damage 10 at multiplier 1.5 adds
                                        // 15 to both score and killScore.
                                        score += (int)Math.Round(player.CurWeapon.Damage * Campaign.DifficultyMultiplier);
                                        killScore += (int)Math.Round(player.CurWeapon.Damage * Campaign.DifficultyMultiplier);

                                        e.TakeDamage(player.CurWeapon.Damage);
                                        // BOOM!
                                        if (bullet.bulletType == Ammunition.BulletType.missile)
                                        {
                                            Explosion exp = new Explosion(content, false);
                                            exp.Explode(gameTime, new Vector2(bullet.Position.X, bullet.Position.Y), this);
                                            explosions.Insert(0, exp);
                                        }
                                    }
                                }
                            }

                        #endregion
                    }
                }
            }
        }

        private void UpdateItems(GameTime gameTime)
        {
            foreach (Item i in items)
            {
                if (i.Alive)
                {
                    // Items are updated only while alive and wholly inside the padded view. Draw
                    // still draws every item regardless.
                    if (rViewportRect.Contains(i.BoundingRectangle))
                    {
                        i.Update(gameTime, this, player);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Restores full health, revives the player and moves them back to the start tile. Enemies,
        /// the camera, hitTimer and the score are left as they are.
        /// </summary>
        public void StartNewLife()
        {
            // Reset the player, in case he's dead.
            this.Player.Health = 100;
            this.Player.Alive = true;
            this.Player.v2Position = start;
        }

        #region Draw

        /// <summary>
        /// Draw everything in the level from background to foreground.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            #region BACKGROUND
            // No Camera for background
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            // In Immediate sort mode, applying the pass before the draws makes the lighting effect
            // act on each backdrop layer.
            this.backgroundLightFx.CurrentTechnique.Passes[0].Apply();

            // Null layers are skipped. Layer 0 is drawn first, so it ends up furthest back.
            for (int i = 0; i <= EntityLayer; i++)
            {
                if (layers[i] != null)
                    layers[i].Draw(spriteBatch, cameraPosition.X);
            }
            spriteBatch.End();

            // The zoom pivot is the screen centre shifted 30 pixels down, for example (640, 390)
            // on a 1280x720 viewport.
            Rectangle viewport = spriteBatch.GraphicsDevice.Viewport.Bounds;
            Vector2 zoomOrigin = new Vector2(viewport.Width / 2, viewport.Height / 2 + 30);
            Vector3 cameraPosition3 = new Vector3(cameraPosition + zoomOrigin, 0);
            Vector3 zoomOriginPosition3 = new Vector3(zoomOrigin, 0);

            // Must run before the world pass: it moves the camera and rebuilds rViewportRect,
            // which the draws below and the next Update rely on.
            ScrollCamera(viewport);

            // Moves the world so the pivot's world point lands at the origin, scales by the zoom,
            // then moves it back to the pivot on screen. At zoom 1 a world point p simply appears
            // at p minus cameraPosition.
            Matrix cameraMatrix = Matrix.CreateTranslation(-cameraPosition3) *
                                    Matrix.CreateScale(cameraZoom, cameraZoom, 0) *
                                    Matrix.CreateTranslation(zoomOriginPosition3);

            // Point sampling keeps scaled tile and sprite pixels unfiltered when the zoom is not
            // 1.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null, cameraMatrix);



            // Background tiles are drawn before the main grid so the main grid covers them.
            if (backgroundTiles != null) DrawTiles(backgroundTiles, spriteBatch, viewport);
            DrawTiles(tiles, spriteBatch, viewport);

            foreach (Item i in items)
            {
                i.Draw(spriteBatch);
            }

            foreach (Weapon wep in weapons)
            {
                wep.Draw(spriteBatch);
            }

            foreach (Enemy e in enemies)
            {
                e.Draw(spriteBatch);
            }

            foreach (Projectile p in projectiles)
            {
                p.Draw(spriteBatch);
            }

            // The player is drawn last in the world pass, on top of items, weapons, enemies and
            // projectiles.
            this.Player.Draw(spriteBatch);
            #endregion

            #region FOREGROUND
            // FOREGROUND
            for (int i = EntityLayer + 1; i < layers.Length; i++)
            {
                layers[i].Draw(spriteBatch, cameraPosition.X);
            }

            foreach (Explosion e in explosions)
            {
                // Explosions are culled by their position point, acid by its whole rectangle.
                if (rViewportRect.Contains(new Point((int)e.Position.X, (int)e.Position.Y)))
                    e.Draw(spriteBatch);
            }

            foreach (Acid a in acid)
            {
                if (rViewportRect.Contains(a.BoundingRectangle))
                    a.Draw(spriteBatch);
            }

            // All particles are drawn in world space under the camera matrix, after the effects,
            // so they appear on top.
            bloodemitter.Draw(spriteBatch);
            blockemitter.Draw(spriteBatch);
            centroidbloodemitter.Draw(spriteBatch);
            textemitter.Draw(spriteBatch, font, textColor);

            shardtextemitter.Draw(spriteBatch, font, Color.Black);

            spriteBatch.End();
            #endregion
        }

        /// <summary>
        /// Draws only the tiles near the camera, using the main grid's Width and Height as limits
        /// for whichever grid is passed, so a backdrop grid must be at least that large.
        /// </summary>
        private void DrawTiles(Tile[,] tiles,SpriteBatch spriteBatch, Rectangle viewport)
        {
            //Calculate the visible range of tiles.
            int left = (int)Math.Floor(cameraPosition.X / Tile.Width);
            // One extra column on the left and two on the right cover partial tiles and scrolling.
            // For example, a camera 3.5 tiles in gives a first column of 2, and with a
            // 20-tile-wide view the last column is 24, capped at Width - 1.
            left = Math.Max(left - 1, 0);
            int right = left + viewport.Width / Tile.Width;
            right = Math.Min(right + 2, Width - 1);

            int top = (int)Math.Floor((cameraPosition.Y / Tile.Height));
            top = Math.Max(top - 1, 0);
            // Vertically, one spare row is added above and one below, capped at the grid's edges.
            int bottom = top + viewport.Height / Tile.Height;
            bottom = Math.Min(bottom + 1, Height - 1);

            for (int y = top; y <= bottom; ++y)
            {
                for (int x = left; x <= right; ++x)
                {
                    // If there is a visible tile in that position	
                    if (tiles[x, y].sprite != null)
                    {
                        // Tiles that are not Active are skipped.
                        if (tiles[x, y].Active)
                        {
                            // Draw it in screen space.
                            tiles[x, y].position = new Vector2(x, y) * Tile.Size;
                            tiles[x, y].sprite.Draw(spriteBatch, tiles[x, y].position);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Steers enemies that seek the player and makes any enemy jump when the player is above
        /// it.
        /// </summary>
        private void EnemyAI(GameTime gt)
        {
            foreach (Enemy e in enemies)
            {
                if (e.PlayerSeeking)
                {
                    // A seeking enemy turns toward the player only when more than 250 pixels away
                    // horizontally, and inside that band it keeps its direction. For example, an
                    // enemy at 600 with the player at 300 is at least 550 away, so it faces left.
                    if (e.v2Position.X >= player.v2Position.X + 250)
                    {
                        e.TheDirection = Enemy.Direction.Left;
                    }
                    else if (e.v2Position.X <= player.v2Position.X - 250)
                    {
                        e.TheDirection = Enemy.Direction.Right;
                    }
                }

                // An enemy jumps when within 150 pixels horizontally and the player is more than
                // 50 pixels higher on screen, that is, with a smaller Y. This runs every frame, so
                // any limit on repeated jumps lies in Jump.
                if (MathHelper.Distance(player.Position.X, e.Position.X) <= 150)
                {
                    if (player.Position.Y + 50 < e.Position.Y)
                        e.Jump(new Vector2(0, 65));
                }
            }
        }

        private void ScrollCamera(Rectangle viewport)
        {

            // Pads the camera rectangle by 256 pixels on every side, 512 in total on each axis, so
            // nearby off-screen things keep updating.
            rViewportRect = new Rectangle((int)cameraPosition.X - 256, (int)cameraPosition.Y - 256, viewport.Width + 512, viewport.Height + 512);

            #region SCROLLING

            // The player can move freely within the middle 10 percent of the width before the
            // camera follows. On a 1280-pixel view, for example, the margins are 576 pixels, so
            // scrolling starts when the player is left of cameraX + 576 or right of cameraX + 704.
            const float ViewMargin = 0.45f;

            // Calculate the edges of the screen.
            float marginWidth = viewport.Width * ViewMargin;
            float marginLeft = cameraPosition.X + marginWidth;
            float marginRight = cameraPosition.X + viewport.Width - marginWidth;

            // The vertical margins are 40 percent, leaving a free band of the middle 20 percent of
            // the height.
            const float ViewMarginVert = 0.4f;

            // Calculate the edges of the screen.
            float marginHeight = viewport.Height * ViewMarginVert;
            float marginTop = cameraPosition.Y + marginHeight;
            float marginBottom = cameraPosition.Y + viewport.Height - marginHeight;

            // Calculate how far to scroll when the player is near the edges of the screen.
            float cameraMovementX = 0.0f;
            float cameraMovementY = 0.0f;
            // The camera stays still while the gameplay screen is inactive.
            if (GamePlayScreen.isActive)
            {
                // Each frame the camera closes 10 percent of the player's distance past a margin,
                // rounded. For example, 50 pixels past the right margin scrolls the camera 5
                // pixels.
                if (Player.Position.X < marginLeft)
                    cameraMovementX = (float)System.Math.Round(0.1f * (Player.Position.X - marginLeft));

                if (Player.Position.X > marginRight)
                    cameraMovementX = (float)System.Math.Round(0.1f * (Player.Position.X - marginRight));

                if (Player.Position.Y < marginTop)
                    cameraMovementY = (float)System.Math.Round(0.1f * (Player.Position.Y - marginTop));

                if (Player.Position.Y > marginBottom)
                    cameraMovementY = (float)System.Math.Round(0.1f * (Player.Position.Y - marginBottom));
            }
            // Update the camera position, but prevent scrolling off the ends of the level.
            float maxCameraPositionX = Tile.Width * Width - viewport.Width;

            // On level 30 the last 22 columns stay out of view until the player walks into them.
            if (Campaign.LevelCount == 30) maxCameraPositionX = Tile.Width * (Width - 22) - viewport.Width;

            // Once the player is inside, the left clamp eases 10 percent per frame toward the
            // arena's start, the full width opens up, and two cells at column Width - 23 become
            // walls behind the player.
            if (Campaign.LevelCount == 30 && player.Position.X > (Width - 22) * Tile.Width)
            {
                minCameraPositionX += 0.1f * ((Tile.Width * (Width - 22) - minCameraPositionX));
                maxCameraPositionX = Tile.Width * Width - viewport.Width;
                tiles[Width - 23, Height - 2].Collision = TileCollision.Impassable;
                tiles[Width - 23, Height - 3].Collision = TileCollision.Impassable;
                // When the player goes one column deeper, column Width - 22 is also walled and the
                // music and sound change. The i loop copies the sprite from row Height - 5 onto
                // rows Height - 2 to Height - 4, so the new wall is drawn.
                if (!bBoss && player.Position.X > (Width - 21) * Tile.Width)
                {
                    bBoss = true;
                    tiles[Width - 22, Height - 2].Collision = TileCollision.Impassable;
                    tiles[Width - 22, Height - 3].Collision = TileCollision.Impassable;
                    CentroidGame.musicAudio.StopSound();
                    CentroidGame.musicAudio.PlaySound("titlemusic");
                    CentroidGame.sfxAudio.PlaySound("brickbreak");
                    for (int i = 2; i < 5; i++)
                    {
                        tiles[Width - 22, Height - i].sprite = tiles[Width - 22, Height - 5].sprite;
                    }
                }
            }
             
            // Stops the view's bottom edge at the grid's bottom edge, with 0 as the top limit.
            float maxCameraPositionY = Tile.Height * Height - viewport.Height;

            cameraPosition.Y = MathHelper.Clamp(cameraPosition.Y + cameraMovementY, 0.0f, maxCameraPositionY);
            // zoomOffset widens the allowed horizontal range on both sides. At Large zoom, for
            // example, the camera may sit up to about 147 pixels past either clamp.
            cameraPosition.X = MathHelper.Clamp(cameraPosition.X + cameraMovementX, minCameraPositionX - zoomOffset, maxCameraPositionX + zoomOffset);

            #endregion
        }

        /// <summary>
        /// Kills each live bullet of the current weapon that is outside the padded view or inside a
        /// non-passable tile, damaging breakable tiles on the way. This covers platforms too,
        /// because they are not Passable.
        /// </summary>
        public void CheckBulletCollision(GameTime gameTime)
        {
            if (player.CurWeapon != null)
                foreach (Ammunition bullet in player.CurWeapon.bullets)
                {
                    if (bullet.Alive)
                    {
                        // The bullet position is truncated to whole pixels, and tiles are tested
                        // by whether this point lies inside them.
                        Point bulletPoint = new Point((int)(bullet.Position.X),
                          (int)(bullet.Position.Y));


                        if (!rViewportRect.Contains(bulletPoint)) bullet.Alive = false;

                        for (int i = 0; i < Width; i++)
                        {
                            for (int j = 0; j < Height; j++)
                            {
                                // Scans the whole grid for every live bullet, keeping only tiles
                                // inside the padded view and within 80 pixels of the bullet.
                                if (rViewportRect.Contains(GetBounds(i, j)))
                                {

                                    if (Vector2.Distance(bullet.Position, tiles[i, j].position) < 80)
                                    {
                                        if (GetCollision(i, j) != TileCollision.Passable)
                                        {
                                            if (GetBounds(i, j).Contains(bulletPoint))
                                            {
                                                if (GetCollision(i, j) == TileCollision.Breakable)
                                                {
                                                    // A breakable tile loses the current weapon's full
                                                    // damage per bullet, and debris is emitted from its
                                                    // centre once its health reaches zero or below.
                                                    tiles[i, j].Health -= player.CurWeapon.Damage;

                                                    if (tiles[i, j].Health <= 0)
                                                    {
                                                        blockemitter.AddTexturedParticles(4);
                                                        blockemitter.Emit(gameTime, new Vector2(tiles[i, j].position.X + Tile.Width / 2, tiles[i, j].position.Y + Tile.Height / 2), Vector2.Zero, 0.25f,
                                                                    System.TimeSpan.FromMilliseconds(800), 0, 0.2f);
                                                    }
                                                }
                                                // Every non-passable tile stops the bullet, whether
                                                // or not it can break.
                                                bullet.Kill();

                                                // A missile bullet also explodes at its impact
                                                // point, and the explosion is inserted at index 0
                                                // like the others.
                                                if (bullet.bulletType == Ammunition.BulletType.missile)
                                                {
                                                    Explosion exp = new Explosion(content, false);
                                                    exp.Explode(gameTime, new Vector2(bullet.Position.X, bullet.Position.Y), this);
                                                    explosions.Insert(0, exp);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
        }
        #endregion
    }
}
