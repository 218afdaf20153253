/*
 * Builds and saves the Game. LoadGame restores a saved GameView from the data file when one
 * exists; otherwise InitGame builds a new Game from JSON text assets under Resources. Both paths
 * read the weapon types, qualities and ranks configs again, so those never come from the save.
 * SaveGame writes the snapshot and stores the current UTC time in PlayerPrefs, which
 * SecondsFromLastSession later reads to measure time away, capped at one day. The other helpers
 * load icon textures by id or name and keep the sound and first-launch flags in PlayerPrefs.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DG.Tweening;
using HoneyClicker.Model;
using HoneyClicker.Model.JsonView;
using UnityEngine;

namespace HoneyClicker
{
    public static class GameLoader
    {
        /// <summary>
        /// One day in seconds: 24 × 60 × 60 = 86400, the most offline time SecondsFromLastSession
        /// reports.
        /// </summary>
        public static readonly float MAX_BACKGROUND_TIME_SEC = 24 * 60 * 60;
        
        /// <summary>
        /// Save writes BinaryFormatter output to this file and Load reads it back the same way, so
        /// its contents are not JSON text.
        /// </summary>
        public static readonly string GAME_DATA_FILE = Application.persistentDataPath + "/game_data_v1.json";
        
        /// <summary>
        /// These are Resources.Load paths, so they are relative to a Resources folder and carry no
        /// file extension.
        /// </summary>
        public static readonly string CONFIG_MAIN = "Configs/Config";
        public static readonly string CONFIG_MONUFACTURE = "Configs/Monufacture";
        public static readonly string CONFIG_MONUFACTURE_SECOND = "Configs/MonufactureSecond";
        public static readonly string CONFIG_UPGRADES = "Configs/Upgrades";
        public static readonly string CONFIG_UPGRADES_SECOND = "Configs/UpgradesSecond";
        public static readonly string CONFIG_WEAPON_TYPES = "Configs/WeaponTypes";
        public static readonly string CONFIG_WEAPON_QUALITIES = "Configs/WeaponQualities";
        public static readonly string CONFIG_RANKS = "Configs/Ranks";
        
        /// <summary>
        /// Folder prefixes; the Load*Texture methods add an id or name to form a Resources path.
        /// </summary>
        public static readonly string TEXTURES_WEAPON_PATH = "WeaponIcons/";
        public static readonly string TEXTURES_RANKS_PATH = "RankIcons/";
        public static readonly string TEXTURES_FACTORY_PATH = "FactoryIcons/";
        public static readonly string TEXTURES_OTHER_PATH = "Other/";
        
        /// <summary>
        /// The last session time is stored as the decimal string of a 64-bit file time.
        /// </summary>
        public static readonly string PREFS_LAST_SESSION_TIME = "PREFS_LAST_SESSION_TIME";
        public static readonly string PREFS_SOUND = "PREFS_SOUND";
        public static readonly string PREFS_IS_FIRST_OPEN = "PREFS_IS_FIRST_OPEN";

        /// <summary>
        /// The types a saved GameView is made of: Load builds no other type that the save file names.
        /// </summary>
        private static readonly Type[] SAVE_TYPES = { typeof(GameView), typeof(Product), typeof(Monufacture),
            typeof(Upgrade), typeof(Achievement), typeof(Inventory), typeof(Cost), typeof(ScottGarland.BigInteger),
            typeof(System.Numerics.BigInteger) };

        /// <summary>
        /// Returns true with the restored game when the save file exists, and false with a freshly
        /// configured game otherwise; a corrupt save makes Load throw instead of falling back.
        /// </summary>
        public static bool LoadGame(out Game game)
        {
            if (File.Exists(GAME_DATA_FILE))
            {
                game = Load(GAME_DATA_FILE);
                return true;
            }
            
            game = InitGame();
            return false;
        }

        public static void SaveGame(Game game)
        {
            // The file is written before the timestamp, so if Save throws, the previous session
            // time stays in PlayerPrefs.
            Save(game, GAME_DATA_FILE);

            // ToFileTimeUtc gives a count of 100-nanosecond intervals, which
            // SecondsFromLastSession turns back into a date with FromFileTimeUtc.
            var saveTime = DateTime.UtcNow.ToFileTimeUtc();
            PlayerPrefs.SetString(PREFS_LAST_SESSION_TIME, saveTime.ToString());
        }

        public static Game Load(string path)
        {
            var inFormatter = new BinaryFormatter();
            // With SaveBinder set, every type named in the stream resolves through SAVE_TYPES, so
            // any other type stops deserialization with a SerializationException.
            inFormatter.Binder = new SaveBinder();
            GameView gv = null;
            using (var s = File.OpenRead(path))
            {
                gv = (GameView)inFormatter.Deserialize(s);
            }

            // A stream holding a serialized null gives null here, which is reported as
            // FileNotFoundException.
            if (gv == null)
            {
                throw new FileNotFoundException("Not found file by path " + path);
            }
            
            // The catalogues come from the bundled configs, not the save, and are passed to
            // gv.Parse together with the saved state.
            var types = ReadWeaponTypes(CONFIG_WEAPON_TYPES);
            var qualities = ReadWeaponQualities(CONFIG_WEAPON_QUALITIES);
            var ranks = ReadRanks(CONFIG_RANKS);
            var game = gv.Parse(types, qualities, ranks);
            
            return game;
        }

        private class SaveBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on full type name only and ignores assemblyName, so a listed type is
            /// accepted whatever assembly the stream names.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Array.Find(SAVE_TYPES, t => t.FullName == typeName);
                if (type == null)
                {
                    throw new SerializationException("The save holds a type it is not made of: " + typeName);
                }
                return type;
            }
        }

        public static float SecondsFromLastSession()
        {
            var lastTime = long.Parse(PlayerPrefs.GetString(PREFS_LAST_SESSION_TIME));
            var lastDate = DateTime.FromFileTimeUtc(lastTime);
            var dif = (float)(DateTime.UtcNow - lastDate).TotalSeconds;
            // Clamps to one day: a gap of 100000 seconds returns 86400, while 3600 comes back
            // unchanged.
            return dif > MAX_BACKGROUND_TIME_SEC ? MAX_BACKGROUND_TIME_SEC : dif;
        }

        public static void Save(Game game, string path)
        {
            var outFormatter = new BinaryFormatter();
            var gv = new GameView(game);
            using (var s = File.Open(path, FileMode.OpenOrCreate))
            {
                outFormatter.Serialize(s, gv);
            }
        }
        
        /// <summary>
        /// Builds a new game only from configs: the main Config gives the resources and click
        /// settings, then the two sets of buildings and of upgrades and the weapon catalogues go
        /// into the builder. Any missing config throws before Build runs.
        /// </summary>
        public static Game InitGame()
        {
            var mainConfig = Resources.Load<TextAsset>(CONFIG_MAIN);
            if (mainConfig == null)
            {
                throw new FileNotFoundException("Not found resource CONFIG_MAIN");
            }
            
            var config = JsonUtility.FromJson<Config>(mainConfig.text);

            var monufacture = ReadMonufacture(CONFIG_MONUFACTURE);
            var monufactureSecond = ReadMonufacture(CONFIG_MONUFACTURE_SECOND);
            var upgrades = ReadUpgrades(CONFIG_UPGRADES);
            var upgradesSecond = ReadUpgrades(CONFIG_UPGRADES_SECOND);

            var types = ReadWeaponTypes(CONFIG_WEAPON_TYPES);
            var qualities = ReadWeaponQualities(CONFIG_WEAPON_QUALITIES);
            var ranks = ReadRanks(CONFIG_RANKS);

            return new Game.Builder()
                .SetMainResource(config.mainResource.Create())
                .SetSecondResource(config.secondResource.Create())
                .SetupClicker(config.clickIncrement, config.clickSpeed)
                .SetBalanceResource(config.balanceResource.Create(), config.bResourceSpeed)
                .SetMonufacture(monufacture)
                .SetSecondMonufacture(monufactureSecond)
                .SetUpgrades(upgrades)
                .SetSecondUpgrades(upgradesSecond)
                .SetTypes(types, qualities, ranks)
                .Build();
        }

        /// <summary>
        /// Each Read helper works the same way: GetJson fetches the text, JsonUtility maps it onto
        /// a wrapper type, and the helper returns that wrapper's array or the result of its Create.
        /// </summary>
        private static Monufacture[] ReadMonufacture(string path)
        {
            var json = GetJson(path);
            var monufactoriesConfig = JsonUtility.FromJson<MonufactureViewConfig>(json);
            return monufactoriesConfig.Create();
        }

        private static Upgrade[] ReadUpgrades(string path)
        {
            var json = GetJson(path);
            var upgradesConfig = JsonUtility.FromJson<UpgradeViewConfig>(json);
            return upgradesConfig.Create();
        }

        private static WeaponType[] ReadWeaponTypes(string path)
        {
            var json = GetJson(path);
            var weaponsConfig = JsonUtility.FromJson<WeaponTypeConfig>(json);
            return weaponsConfig.types;
        }
        
        public static WeaponQuality[] ReadWeaponQualities(string path)
        {
            var json = GetJson(path);
            var qualitiesConfig = JsonUtility.FromJson<WeaponQualityConfig>(json);
            return qualitiesConfig.qualities;
        }

        public static Rank[] ReadRanks(string path)
        {
            var json = GetJson(path);
            var ranksConfig = JsonUtility.FromJson<RankConfig>(json);
            return ranksConfig.ranks;
        }

        /// <summary>
        /// Throws FileNotFoundException when Resources holds no TextAsset at the path, so every
        /// config is required.
        /// </summary>
        private static string GetJson(string path)
        {
            var configText = Resources.Load<TextAsset>(path);
            if (configText == null)
            {
                throw new FileNotFoundException("Not found resource " + path);
            }
            
            return configText.text;
        }

        public static Texture2D LoadWeaponTexture(int weaponId)
        {
            var path = TEXTURES_WEAPON_PATH + weaponId;
            return LoadTexture(path);
        }
        
        public static Texture2D LoadRankTexture(int rankId)
        {
            // Rank icon files are numbered one above the id: rankId 0 loads RankIcons/1, and
            // rankId 4 loads RankIcons/5.
            var path = TEXTURES_RANKS_PATH + (rankId + 1);
            return LoadTexture(path);
        }
        
        public static Texture2D LoadMonufactoryTexture(int monufactureId)
        {
            var path = TEXTURES_FACTORY_PATH + monufactureId;
            return LoadTexture(path);
        }
        
        public static Texture2D LoadOtherTexture(string name)
        {
            return LoadTexture(TEXTURES_OTHER_PATH + name);
        }

        /// <summary>
        /// Unlike GetJson, a missing texture only logs an error and returns null, so callers must
        /// handle null.
        /// </summary>
        public static Texture2D LoadTexture(string path)
        {
            var texture = Resources.Load<Texture2D>(path);

            if (texture == null)
            {
                Debug.LogError("Not found icon with path " + path);
            }

            return texture;
        }

        public static bool IsPlaySound()
        {
            // Sound counts as on until SetIsPlaySound has stored a value.
            if (!PlayerPrefs.HasKey(PREFS_SOUND))
            {
                return true;
            }

            return PlayerPrefs.GetInt(PREFS_SOUND) == 1;
        }

        public static void SetIsPlaySound(bool isPlay)
        {
            PlayerPrefs.SetInt(PREFS_SOUND, isPlay ? 1 : 0);
        }

        /// <summary>
        /// The first call stores the key, so only that call returns true and every later call
        /// returns false, even in the same session; call it once and keep the result.
        /// </summary>
        public static bool IsFirstOpen()
        {
            if (PlayerPrefs.HasKey(PREFS_IS_FIRST_OPEN))
            {
                return false;
            }
            
            PlayerPrefs.SetString(PREFS_IS_FIRST_OPEN, PREFS_IS_FIRST_OPEN);
            return true;
        }
    }
}
