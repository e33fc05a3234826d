/*
 * Keeps the player's progress in one lazily created object and stores it in a single file under
 * the persistent data path. Save serializes MainData with BinaryFormatter through a DES
 * CryptoStream. Load reverses that with the same key and IV, and SaveDataBinder limits which types
 * may be rebuilt. MainData holds a fixed array of LevelData slots plus a PremiumActions store, and
 * SetLevelAffinity assigns slot IDs and thumbnail numbers both in the MainData constructor and
 * after each load. Init must hand over the level-select objects before Load(true) can refresh
 * their buttons and sprites.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

public class GameProgress
{
	//Flags for available features in-game
	[Flags]
	public enum PremiumActionsListing : int
	{
		/// <summary>
		/// Members take the implicit values 0 to 7, which PremiumActions uses directly as indexes
		/// into its eight-slot arrays, so adding a member means those arrays must grow too.
		/// </summary>
		Thunder,
		Hypnosis,
		Vampirism,
		Stimulants,
		Reward,
		PerformanceX3,
		BusinessTrip,
		Kick
	}

	/// <summary>
	/// Built once in the constructor from the persistent data path and product name with a .bin
	/// suffix; Save, Load and DeleteSaveFile all use whatever value it holds at call time.
	/// </summary>
	public string SaveFilePath;
	private static GameProgress instance;
	/// <summary>
	/// Null until Load or Save runs; Load replaces it with a fresh default MainData before reading.
	/// </summary>
	public GameProgress.MainData Data;
	/// <summary>
	/// Level-select objects indexed like MainData's level slots; set only through Init and never
	/// written to the save file.
	/// </summary>
	private GameObject[] levelObj;
	/// <summary>
	/// The entry of levelObj that acts as the continue button, so Load gives it continue handling
	/// instead of level handling.
	/// </summary>
	private GameObject continueObj;

	private GameProgress()
	{
		SaveFilePath = Application.persistentDataPath + Path.DirectorySeparatorChar + Application.productName + ".bin";
	}

	public static GameProgress Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameProgress();
			}
			return instance;
		}
	}

	/// <summary>
	/// Must run before Load(true) for the UI refresh to happen; while levelObj is null, Load only
	/// reads the data.
	/// </summary>
	public void Init(GameObject[] levelObj, GameObject continueObj)
	{
		this.levelObj = levelObj;
		this.continueObj = continueObj;
	}

	/// <summary>
	/// Deletion errors are logged as warnings, not thrown, so callers cannot tell whether the file
	/// is gone.
	/// </summary>
	public void DeleteSaveFile()
	{
		if (File.Exists(SaveFilePath))
		{
			try
			{
				File.Delete(SaveFilePath);
			}
			catch (Exception ex)
			{
				Debug.LogWarning(ex.ToString());
			}
		}
	}

	public void SetLevelButtonOnClickListener(UnityEngine.UI.Button button, int levelID)
	{
		// Clearing first keeps repeated Load(true) calls from stacking handlers, so one click
		// loads one level; levelID is captured by the delegate.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate()
		{
			LevelDataLoader.Instance.LoadLevelByID(levelID);
		});
	}

    public void PlaceBuildingAt(int location, bool install)
    {
    }

	/// <summary>
	/// Picks the row image from thumbnail ID and completion, for example thumbnail 3 with
	/// completion 2 gives GM_levelLine_L3S2; locked levels, and unlocked ones whose named sprite
	/// LevelImages cannot find, get the grey line sprite instead.
	/// </summary>
	public void UpdateLevelObjSprite(int i, GameProgress.LevelData tempLevelData, bool BMM)
	{
		string format = "GM_levelLine_L{0}S{1}";
		string greyLineName = "GM_levelLine_gr";
		string spriteName = string.Empty;
		Sprite sprite = null;
		GameObject imageObj = levelObj[i].transform.Find("Image").gameObject;
		UnityEngine.UI.Image image = null;
		if (imageObj != null)
		{
			image = imageObj.GetComponent<UnityEngine.UI.Image>();
		}
		if (image != null)
		{
			if (tempLevelData.Unlocked)
			{
				spriteName = string.Format(format, tempLevelData.BuildingThumbnailID, tempLevelData.Completion);
				sprite = LevelImages.Instance.GetImageByName(spriteName);
			}
			else
			{
				sprite = LevelImages.Instance.GetImageByName(greyLineName);
			}
			if (sprite != null)
			{
				image.sprite = sprite;
			}
			else
			{
				sprite = LevelImages.Instance.GetImageByName(greyLineName);
				image.sprite = sprite;
			}
		}
	}

    /// <summary>
    /// Returns true only when the file exists and is decrypted, deserialized and, when asked, shown
    /// in the UI without any exception; every failure is logged and gives false.
    /// </summary>
    public bool Load(bool updateUI = false)
    {
        if (File.Exists(SaveFilePath))
        {
            // Set before the try, so a corrupt file leaves Data as a new default game instead of
            // the previously loaded one.
            Data = new GameProgress.MainData();
            try
            {
                
                using (FileStream fileStream = File.Open(SaveFilePath, FileMode.Open))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    // Deserialize consults the binder for each type named in the stream, so any
                    // type outside its allowed set aborts the load.
                    binaryFormatter.Binder = new SaveDataBinder();
                    byte[] key = new byte[]
                    {
                        1,
                        2,
                        3,
                        4,
                        5,
                        6,
                        7,
                        8
                    };
                    byte[] iv = new byte[]
                    {
                        1,
                        2,
                        3,
                        4,
                        5,
                        6,
                        7,
                        8,
                        9,
                        10,
                        11,
                        12,
                        13,
                        14,
                        15,
                        16
                    };
                    DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
                    // Key and IV must match those in Save byte for byte, or decryption fails and
                    // Load returns false.
                    ICryptoTransform transform = desProvider.CreateDecryptor(key, iv);
                    using (CryptoStream serializationStream = new CryptoStream(fileStream, transform, CryptoStreamMode.Read))
                    {
                        Data = (GameProgress.MainData)binaryFormatter.Deserialize(serializationStream);
                    }
                    // BinaryFormatter restores fields without running MainData's constructor, so
                    // slot IDs and thumbnail numbers are set again here from code, overwriting the
                    // stored ones.
                    Data.SetLevelAffinity();
                    // The refresh runs only when Init supplied exactly one object per level slot,
                    // 16 for a default MainData.
                    if (updateUI && levelObj != null && levelObj.Length == Data.LevelCount)
                    {
                        int i;
                        GameProgress.LevelData tempLevelData;

                        for (i = 0; i < Data.LevelCount; i++)
                        {
                            // Only the object passed to Init as continueObj takes the else branch.
                            if (!levelObj[i].Equals(continueObj))
                            {
                                tempLevelData = Data.GetLevelData(i);
                                UnityEngine.UI.Button levelButton = levelObj[i].GetComponentInChildren<UnityEngine.UI.Button>();
                                if (levelButton != null)
                                {
                                    // Locked levels stay visible but cannot be clicked, and they
                                    // get no new listener.
                                    levelButton.interactable = tempLevelData.Unlocked;
                                    if (tempLevelData.Unlocked)
                                    {
                                        SetLevelButtonOnClickListener(levelButton, tempLevelData.ID);
                                    }
                                }
                                UpdateLevelObjSprite(i, tempLevelData, false);
                            }
                            else
                            {
                                // The continue entry reads the slot just before it, so it must not
                                // sit at index 0; it activates only once that earlier level has
                                // any completion.
                                tempLevelData = Data.GetLevelData(i - 1);
                                if (tempLevelData != null && tempLevelData.Completion > 0)
                                {
                                    UnityEngine.UI.Text continueLabel = levelObj[i].GetComponentInChildren<UnityEngine.UI.Text>();
                                    if (continueLabel != null)
                                    {
                                        continueLabel.text = "...";
                                    }
                                    Transform firstChild = levelObj[i].transform.GetChild(0);
                                    if (firstChild != null)
                                    {
                                        firstChild.gameObject.SetActive(false);
                                    }
                                    UnityEngine.UI.Button continueButton = levelObj[i].GetComponentInChildren<UnityEngine.UI.Button>();
                                    continueButton.onClick.RemoveAllListeners();
                                    continueButton.onClick.AddListener(delegate()
                                    {
                                        LevelDataLoader.Instance.LoadLevelByID(7);
                                    });
                                }
                            }
                        }

                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex.ToString());
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes a fresh default save first, then stamps the name, character and new-game bonus onto
    /// it and saves again; false means either write failed.
    /// </summary>
    public bool GroundZeroSave(string name, Characters character)
    {
        
        if (Save(true))
        {
            Data.PlayerName = name;
            Data.PlayerCharacter = character;
            Data.PremiumActions.SetNewGameBonus();
            return Save(false);
        }
        return false;
    }

    /// <summary>
    /// File.Create truncates any existing save before Data is written, so the old contents are gone
    /// once this call starts.
    /// </summary>
    public bool Save(bool groundZero = false)
    {
        try
        {
            using (FileStream fileStream = File.Create(SaveFilePath))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // A new game, or a Save with nothing loaded yet, starts from a default MainData
                // with NewGame set.
                if (groundZero || Data == null)
                {
                    Data = new GameProgress.MainData();
                    Data.NewGame = true;
                }
                // The active scene's build index is taken as a GameLevels value; the
                // LastFinishedLevel setter ignores indices outside its accepted list and keeps the
                // earlier value.
                Data.LastFinishedLevel = (GameLevels)UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
                for (int i = 0; i < Data.LevelCount; i++)
                {
                    GameProgress.LevelData levelDataByGameLevel = Data.GetLevelDataByGameLevel((GameLevels)UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
                }
                byte[] key = new byte[]
				{
					1,
					2,
					3,
					4,
					5,
					6,
					7,
					8
				};
                byte[] iv = new byte[]
				{
					1,
					2,
					3,
					4,
					5,
					6,
					7,
					8,
					9,
					10,
					11,
					12,
					13,
					14,
					15,
					16
				};
                DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
                ICryptoTransform transform = desProvider.CreateEncryptor(key, iv);
                using (CryptoStream serializationStream = new CryptoStream(fileStream, transform, CryptoStreamMode.Write))
                {
                    binaryFormatter.Serialize(serializationStream, Data);
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.ToString());
            return false;
        }
    }

	// Only lets the save file's own data types be read back
	private sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Resolves the named type, then strips array ranks so LevelData[] is judged as LevelData;
		/// names Type.GetType cannot resolve give null and are rejected like disallowed types.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName, false);
			Type elementType = type;
			while (elementType != null && elementType.IsArray)
			{
				elementType = elementType.GetElementType();
			}
			// Allowed are primitives, string, GameLevels and the three nested data classes, or
			// arrays of them; anything else throws and makes Load return false.
			if (elementType == null || !(elementType.IsPrimitive || elementType == typeof(string) || elementType == typeof(GameLevels) || elementType == typeof(GameProgress.MainData) || elementType == typeof(GameProgress.LevelData) || elementType == typeof(GameProgress.PremiumActions)))
			{
				throw new SerializationException("Unexpected type in save file: " + typeName);
			}
			return type;
		}
	}

	// This class stores the entire game data in a serializable form
	[Serializable]
	public class MainData
	{
		private bool newGame;
		private int cookies;
		private int actions;
		private string playerName = "Player";
		private int playerCharacter = 1;
		private GameLevels lastFinishedLevel = GameLevels.EducationalLevel1;
		/// <summary>
		/// The initializer array is replaced in the constructor by one of levelCount length; each
		/// slot starts with ID -1 until SetLevelAffinity assigns one.
		/// </summary>
		private GameProgress.LevelData[] level = new GameProgress.LevelData[16];
		private int levelCount = 16;
		/// <summary>
		/// Serialized with the rest, and since loading skips constructors, prices read from a file
		/// override those set in the PremiumActions constructor.
		/// </summary>
		public GameProgress.PremiumActions PremiumActions = new GameProgress.PremiumActions();
		public MainData()
		{
            level = new GameProgress.LevelData[levelCount];
			for (int i = 0; i < levelCount; i++)
			{
				this.level[i] = new GameProgress.LevelData();
			}
			// Only the first slot starts playable; the rest unlock through SetLevelData.
			this.level[0].Unlocked = true;
			this.SetLevelAffinity();
		}

		public string PlayerName
		{
			get
			{
				return this.playerName;
			}
			set
			{
				this.playerName = value;
			}
		}

		public Characters PlayerCharacter
		{
			get
			{
				return (Characters)this.playerCharacter;
			}
			set
			{
				this.playerCharacter = (int)value;
			}
		}

		public bool NewGame
		{
			get
			{
				return this.newGame;
			}
			set
			{
				this.newGame = value;
			}
		}

		public int Cookies
		{
			get
			{
				return this.cookies;
			}
			set
			{
				// Zero and negative values both store 0, so Cookies never goes below zero.
				if (value > 0)
				{
					this.cookies = value;
				}
				else
				{
					this.cookies = 0;
				}
			}
		}

		public int Actions
		{
			get
			{
				return this.actions;
			}
			set
			{
				// Negative amounts are stored as 0.
				if (value >= 0)
				{
					this.actions = value;
				}
				else
				{
					this.actions = 0;
				}
			}
		}

		public GameLevels LastFinishedLevel
		{
			get
			{
				return this.lastFinishedLevel;
			}
			set
			{
				// Values outside these eight levels are ignored, so the previous value stays.
				if (value == GameLevels.EducationalLevel1 || value == GameLevels.EducationalLevel2 || value == GameLevels.EducationalLevel3 || value == GameLevels.Level4 || value == GameLevels.Level6 || value == GameLevels.Level7 || value == GameLevels.Level8 || value == GameLevels.Level5)
				{
					this.lastFinishedLevel = value;
				}
			}
		}

		public int LevelCount
		{
			get
			{
				return this.levelCount;
			}
			// Any change discards every slot's progress and IDs, clamps the count to at least 1
			// (setting 0 gives 1) and unlocks only slot 0; SetLevelAffinity is not rerun here.
			set
			{
				if (value > 0)
				{
					this.levelCount = value;
				}
				else
				{
					this.levelCount = 1;
				}
				this.level = new GameProgress.LevelData[this.levelCount];
				for (int i = 0; i < this.levelCount; i++)
				{
					this.level[i] = new GameProgress.LevelData();
				}
				this.level[0].Unlocked = true;
			}
		}

		/// <summary>
		/// Maps the first eight slots to level IDs and thumbnail numbers; in a default 16-slot
		/// MainData, slots 8 to 15 keep ID -1 and never match a lookup. With fewer than 8 slots
		/// this throws IndexOutOfRangeException.
		/// </summary>
		public void SetLevelAffinity()
		{
			this.level[0].ID = 2;
			this.level[0].BuildingThumbnailID = 1;
			this.level[1].ID = 3;
			this.level[1].BuildingThumbnailID = 2;
			this.level[2].ID = 8;
			this.level[2].BuildingThumbnailID = 3;
			this.level[3].ID = 9;
			this.level[3].BuildingThumbnailID = 4;
			this.level[4].ID = 4;
			this.level[4].BuildingThumbnailID = 5;
			this.level[5].ID = 10;
			this.level[5].BuildingThumbnailID = 6;
			this.level[6].ID = 12;
			this.level[6].BuildingThumbnailID = 7;
			this.level[7].ID = 13;
			this.level[7].BuildingThumbnailID = 8;
		}

		/// <summary>
		/// Finds the slot whose ID equals the level's integer value and records a run:
		/// CurrentCompletion always takes the new value, Completion only rises unless
		/// overrideCompletion is set, and placement -2 leaves Placement unchanged. For a slot with
		/// Completion 2 and a run of 1, CurrentCompletion becomes 1 and Completion stays 2. No
		/// matching slot means no change.
		/// </summary>
		public void SetLevelData(GameLevels gameLevel, int completion, bool overrideCompletion = false, int placement = -2)
		{
			int levelID = (int)gameLevel;
			for (int i = 0; i < this.levelCount; i++)
			{

                if (this.level[i].ID == levelID)
				{
					this.level[i].CurrentCompletion = completion;
					if (this.level[i].Completion > completion)
					{
						if (overrideCompletion)
						{
							this.level[i].Completion = completion;
						}
					}
					else
					{
						this.level[i].Completion = completion;
					}
					if (placement != -2)
					{
						this.level[i].Placement = placement;
					}
					this.level[i].Unlocked = true;
					// A positive result also unlocks the next slot if it exists and has an
					// assigned ID, so finishing slot 7 unlocks nothing while slot 8 keeps ID -1.
					if (completion > 0 && i + 1 < this.levelCount && this.level[i + 1].ID != -1)
					{
						this.level[i + 1].Unlocked = true;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Returns null when no slot carries this level's ID, such as any level SetLevelAffinity
		/// does not map.
		/// </summary>
		public GameProgress.LevelData GetLevelDataByGameLevel(GameLevels gameLevel)
		{
			int levelID = (int)gameLevel;
			for (int i = 0; i < this.levelCount; i++)
			{
				if (this.level[i].ID == levelID)
				{
					return this.level[i];
				}
			}
			return null;
		}

		/// <summary>
		/// No range check: an index outside 0 to LevelCount - 1 throws IndexOutOfRangeException.
		/// </summary>
		public GameProgress.LevelData GetLevelData(int index)
		{
			return this.level[index];
		}

		/// <summary>
		/// True once each of the eight mapped slots has a completion above zero; later slots are
		/// not checked.
		/// </summary>
		public bool GameIsComplete()
		{
			return this.level[0].Completion > 0 && this.level[1].Completion > 0 && this.level[2].Completion > 0 && this.level[3].Completion > 0 && this.level[4].Completion > 0 && this.level[5].Completion > 0 && this.level[6].Completion > 0 && this.level[7].Completion > 0;
		}
	}

	[Serializable]
	public class LevelData
	{
		private int entitledEarnings;
		private int completion;
		private int currentCompletion;
		private int buildingThumbnailID;
		private int placement;
		private bool unlocked;
		/// <summary>
		/// -1 marks a slot with no level assigned; lookups and next-slot unlocking treat it as
		/// empty.
		/// </summary>
		private int id = -1;

		public int ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public int EntitledEarnings
		{
			get
			{
				return this.entitledEarnings;
			}
			set
			{
				this.entitledEarnings = value;
			}
		}

		public int Completion
		{
			get
			{
				return this.completion;
			}
			set
			{
				// Raising completion adds the increase to EntitledEarnings, for example 1 to 3
				// adds 2; lowering it adds nothing, so this setter never reduces earnings.
				if (value > this.completion)
				{
					this.entitledEarnings += value - this.completion;
				}
				this.completion = value;
			}
		}

		public int CurrentCompletion
		{
			get
			{
				return this.currentCompletion;
			}
			set
			{
				this.currentCompletion = value;
			}
		}

		public int BuildingThumbnailID
		{
			get
			{
				return this.buildingThumbnailID;
			}
			set
			{
				this.buildingThumbnailID = value;
			}
		}

		public int Placement
		{
			get
			{
				return this.placement;
			}
			set
			{
				this.placement = value;
			}
		}

		public bool Unlocked
		{
			get
			{
				return this.unlocked;
			}
			set
			{
				this.unlocked = value;
			}
		}
	}

	[Serializable]
	public class PremiumActions
	{
		/// <summary>
		/// Both arrays have one slot per PremiumActionsListing value and are indexed by its integer
		/// value.
		/// </summary>
		private int[] actionsAmount = new int[8];
		private int[] actionsPricing = new int[8];
		public PremiumActions()
		{
            this.SetActionPrice(GameProgress.PremiumActionsListing.Kick, 5);
            this.SetActionPrice(GameProgress.PremiumActionsListing.Thunder, 30);
			this.SetActionPrice(GameProgress.PremiumActionsListing.Hypnosis, 30);
			this.SetActionPrice(GameProgress.PremiumActionsListing.Vampirism, 3);
			this.SetActionPrice(GameProgress.PremiumActionsListing.Stimulants, 10);
			this.SetActionPrice(GameProgress.PremiumActionsListing.Reward, 35);
			this.SetActionPrice(GameProgress.PremiumActionsListing.PerformanceX3, 40);
			this.SetActionPrice(GameProgress.PremiumActionsListing.BusinessTrip, 10);
		}

		public void SetActionPrice(GameProgress.PremiumActionsListing action, int price)
		{
			this.actionsPricing[(int)action] = price;
		}

		public int GetActionPrice(GameProgress.PremiumActionsListing action)
		{
			return this.actionsPricing[(int)action];
		}

		/// <summary>
		/// Replaces the stored amount with no range check and returns true.
		/// </summary>
		public bool SetActionAmount(GameProgress.PremiumActionsListing action, int amount)
		{
			int num = (int)action;
			this.actionsAmount[num] = amount;
            return true;
		}

		/// <summary>
		/// Adds to the stored amount with no range check, so negative additions can push it below
		/// zero; returns true.
		/// </summary>
		public bool AddActionAmount(GameProgress.PremiumActionsListing action, int additionalAmount)
		{
			int num = (int)action;
			this.actionsAmount[num] += additionalAmount;
            return true;
		}

		public int GetActionAmount(GameProgress.PremiumActionsListing action)
		{
			return this.actionsAmount[(int)action];
		}

		/// <summary>
		/// Sets Thunder to exactly 1 rather than adding, so any earlier Thunder balance is
		/// overwritten.
		/// </summary>
		public void SetNewGameBonus()
		{
            this.SetActionAmount(GameProgress.PremiumActionsListing.Thunder, 1);
        }
    }
}
