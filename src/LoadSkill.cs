/*
 * Loads tab-separated text tables from Unity Resources and turns each one into game configuration
 * objects, lists or dictionaries. Every method is static and stands alone: it loads a TextAsset,
 * splits the text on '\n', skips some leading rows, splits each row on '\t' and reads cells by
 * fixed column index. No state is shared between calls and nothing is cached, so each call reloads
 * and reparses its asset. Cells read with int.Parse or float.Parse throw on malformed text, and a
 * row with too few columns throws IndexOutOfRangeException; either one aborts the whole load. If
 * the asset is not found, Resources.Load returns null and the following ta.text throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadSkill
{
	/// <summary>
	/// Builds skill definitions keyed by the numeric skill type in column 1. Each row starts from
	/// fixed defaults, and a non-empty cell overrides one field. A second row with the same type
	/// makes Dictionary.Add throw ArgumentException. Rows whose type getCanUse rejects are parsed
	/// but not stored.
	/// </summary>
	public static Dictionary<int, SkillData> getSkillDictionary(string path = "CSV/skill")
	{
        Dictionary<int, SkillData> dictionary = new Dictionary<int, SkillData>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/skill");
        
        
        string strAll = ta.text;
		string[] array = strAll.Split(new char[]
		{
			'\n'
		});
        
        

        
		// Rows 0 to 3 are header rows, so data starts at index 4. The last element of the split is
		// never read; after a trailing newline that element is the empty string.
		for (int i = 4; i < array.Length - 1; i++)
		{
			
			// Only a truly empty line is skipped. A line holding just whitespace or tabs still
			// goes through the column parsing below.
			if (array[i] != string.Empty)
			{
				string[] array2 = array[i].Split(new char[]
				{
					'\t'
				});
				
				// These defaults stay in place wherever the matching cell is empty. For example,
				// if column 4 is empty, ModiHit stays 1f; if column 10 is empty, ModiHP stays 0f.
				SkillData value = new SkillData();
                value.level = 1;
                value.value1 = 0f;
                value.value2 = 0f;
                value.value3 = 0f;
                value.value4 = 0f;
                value.ModiArrowSpeed = 1f;
                value.ModiDefence = 1f;
                value.ModiDistance = 1f;
                value.ModiHit = 1f;
                value.ModiHitInter = 1f;
                value.ModiHP = 0f;
                value.ModiSpeed = 1f;
				value.rate = 1f;
                value.maxLevel = 0;
                value.repel = 1f;
                value.arrowScale = 1f;
                value.path = string.Empty;
                value.ContentID = 0;
                
				// Column 1 is parsed with no empty check, so every data row must have a numeric
				// type. Columns 0, 2 and 16 are never read.
				value.type = (ESkillType)int.Parse(array2[1]);
                
                
                
				if (array2[3] != string.Empty)
				{
					value.ContentID = int.Parse(array2[3]);
				}
				if (array2[4] != string.Empty)
				{
					value.ModiHit = float.Parse(array2[4]);
				}
				if (array2[5] != string.Empty)
				{
					value.ModiDefence = float.Parse(array2[5]);
				}
				if (array2[6] != string.Empty)
				{
					value.ModiSpeed = float.Parse(array2[6]);
				}
				if (array2[7] != string.Empty)
				{
					value.ModiDistance = float.Parse(array2[7]);
				}
				if (array2[8] != string.Empty)
				{
					value.ModiArrowSpeed = float.Parse(array2[8]);
				}
				if (array2[9] != string.Empty)
				{
					value.ModiHitInter = float.Parse(array2[9]);
				}
				if (array2[10] != string.Empty)
				{
					value.ModiHP = float.Parse(array2[10]);
				}
				if (array2[11] != string.Empty)
				{
					value.maxLevel = int.Parse(array2[11]);
				}
				if (array2[12] != string.Empty)
				{
					value.value1 = float.Parse(array2[12]);
				}
				if (array2[13] != string.Empty)
				{
					value.value2 = float.Parse(array2[13]);
				}
				if (array2[14] != string.Empty)
				{
					value.value3 = float.Parse(array2[14]);
				}
				if (array2[15] != string.Empty)
				{
					value.value4 = float.Parse(array2[15]);
				}
				// Column 17 is copied as-is, so an empty cell gives an empty icon string rather
				// than a default.
				value.icon = array2[17];
				if (array2[18] != string.Empty)
				{
					value.repel = float.Parse(array2[18]);
				}
				if (array2[19] != string.Empty)
				{
					value.arrowScale = float.Parse(array2[19]);
				}
				if (array2[20] != string.Empty)
				{
					value.rate = float.Parse(array2[20]);
				}
				// Column 21 is copied without an empty check, which overwrites the string.Empty
				// default with whatever text the cell holds.
				value.path = array2[21];
				if (array2[22] != string.Empty)
				{
					// Column 22 holds semicolon-separated skill ids, which are appended to
					// skillList. For example, "3;7" adds 3 and then 7. A trailing ";" leaves an
					// empty piece, and int.Parse throws on it. skillList is not assigned here, so
					// SkillData has to create it.
					string[] array3 = array2[22].Split(new char[]
					{
						';'
					});
					string[] array4 = array3;
					for (int j = 0; j < array4.Length; j++)
					{
						string s = array4[j];
						value.skillList.Add(int.Parse(s));
					}
				}
                
				// The range check runs after the whole row is parsed, so a row that is filtered
				// out still has to parse cleanly.
				if (!getCanUse((int)value.type))
				{
					continue;
				}
				dictionary.Add((int)value.type, value);
			}
		}
        
        
		foreach (KeyValuePair<int, SkillData> current in dictionary)
		{
			
		}
		return dictionary;
	}
	/// <summary>
	/// Accepts 0 through 1151 inclusive. For example, 0 and 1151 return true, while -1 and 1152
	/// return false.
	/// </summary>
	public static bool getCanUse(int index)
	{
        if (index < 0 || index >= 1152)
        {
            return false;
        }
        return true;
	}
    //初始技能组
    public static Dictionary<int, List<int>> getSkillMask(string path = "CSV/skillmask")
    {
        // Maps the key in column 1 to the list of integers in column 3, which are separated by
        // '.'. For example, "2.5.9" gives [2, 5, 9]. An empty column 3 gives an empty list. A
        // duplicate key makes Add throw.
        Dictionary<int, List<int>> mask = new Dictionary<int, List<int>>();

        // Unlike getSkillDictionary, this method loads the asset named by its path argument.
        TextAsset ta = (TextAsset)Resources.Load(path);
        string Alls = ta.text;
        string[] rows = Alls.Split(new char[] { '\n' });

        for (int i = 4; i < rows.Length - 1; i++)
        {
            
            if (rows[i] != string.Empty)
            {
                string[] Items = rows[i].Split('\t');
                // Rows with no key are skipped before any parsing, so blank separator rows with
                // tabs are allowed here.
                if (Items[1] == string.Empty)
                {
                    continue;
                }

                int cmain = int.Parse(Items[1]);

                List<int> cc = new List<int>();
                
                if (Items[3] != string.Empty)
                {
                    string[] ctems = Items[3].Split(new char[] { '.' });
                    for (int j = 0; j < ctems.Length; j++)
                    {
                        int cval = int.Parse(ctems[j]);
                        cc.Add(cval);
                    }
                }
                

                mask.Add(cmain, cc);
            }
        }

        return mask;
    }

    //随机权重
    public static Dictionary<int, List<int>> getSkillWeight(string path = "CSV/skillweight")
    {
        // Builds a weighted pool of skill ids for each key. Drawing one element uniformly from a
        // list then picks each id in proportion to its count.
        Dictionary<int, List<int>> mask = new Dictionary<int, List<int>>();

        TextAsset ta = (TextAsset)Resources.Load(path);
        string Alls = ta.text;
        string[] rows = Alls.Split(new char[] { '\n' });

        // Row 0 is a header whose cells from column 1 onward are candidate ids. Reading stops at
        // the first cell that is not an integer, which fixes how many weight columns each data row
        // must supply.
        string[] titems = rows[0].Split('\t');
        List<int> cs = new List<int>();

        for (int i = 1; i < titems.Length; i++)
        {
            int cval_ = 0;
            if (!int.TryParse(titems[i], out cval_))
            {
                break;
            }

            cs.Add(cval_);
        }

        // Row 1 is skipped. Data runs from row 2 through the last element; a trailing empty
        // element is dropped by the empty check below.
        for (int i = 2; i < rows.Length; i++)
        {
            
            if (rows[i] != string.Empty)
            {
                string[] Items = rows[i].Split('\t');
                if (Items[0] == string.Empty)
                {
                    continue;
                }

                int cmain = int.Parse(Items[0]);

                List<int> cc = new List<int>();

                for (int j = 0; j < cs.Count; j++)
                {
					// Unless the current mode is eOneUnlimitedRoomNew, ids 181, 182 and 183 never
					// enter any pool, whatever their weight. The result depends on the mode at the
					// moment this method is called.
					if (GameLogic.ModeManager.getModeType() != EModeType.eOneUnlimitedRoomNew)
					{
						if (cs[j] == 183 || cs[j] == 181 || cs[j] == 182)
						{
							continue;
						}
					}

                    int cval_ = 0;
                    // Weight column j+1 lines up with header id cs[j]. An empty cell counts as
                    // weight 0. Every data row needs at least cs.Count + 1 columns.
                    if (Items[j+1] != string.Empty)
                    {
                        cval_ = int.Parse(Items[j+1]);
                    }

                    // Adds the id once per unit of weight. For example, with header ids 10 and 20
                    // and row weights 2 and 1, the list becomes [10, 10, 20].
                    for (int k = 0; k < cval_; k++)
                    {
                        cc.Add(cs[j]);
                    }
                }

                mask.Add(cmain, cc);
            }
        }

        return mask;
    }

    /// <summary>
    /// Reads skill text entries keyed by their line position, not by their id column. The path
    /// argument is not used for loading.
    /// </summary>
    public static Dictionary<int, SkillContent> getSkillContentt(string path = "CSV/skillcontent")
    {
        Dictionary<int, SkillContent> SkillContentList = new Dictionary<int, SkillContent>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/skillcontent");


        string logstr = string.Empty;

        

        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
            '\n'
        });
        
        
        for (int i = 4; i < array.Length - 1; i++)
        {

            if (array[i] != string.Empty)
            {

                // Line index 4 becomes key 1, index 5 becomes key 2, and so on. An empty line
                // leaves a gap in the keys, because the index still advances. The keys are unique,
                // so Add cannot fail.
                int index = i - 3;

                string[] Items = array[i].Split(new char[]
                {
                    '\t'
                });

                logstr = (i - 3).ToString() + " : ";

                // Reads columns 1, 3, 4, 5 and 6; column 2 is never read. Only the id is parsed,
                // and the text cells are stored as-is.
                SkillContent value = new SkillContent();

                //id
                value.id = int.Parse(Items[1]);
                //name
                value.name = Items[3];

                //content
                value.content = Items[4];

                //tips
                value.tips = Items[5];

                //path
                value.path = Items[6];

                logstr = logstr + "   " + value.id.ToString();
                logstr = logstr + "   " + value.name;

                logstr = logstr + "   " + value.content;

                logstr = logstr + "   " + value.tips;

                logstr = logstr + "   " + value.path;


                SkillContentList.Add(index, value);
            }
        }

        return SkillContentList;
    }

    /// <summary>
    /// Returns skin entries in file order, with no keying, so duplicate ids are all kept.
    /// </summary>
    public static List<SkinItemConfig> getSkinConfigList()
    {
        List<SkinItemConfig> SkinCfg = new List<SkinItemConfig>();

        
           TextAsset ta = (TextAsset)Resources.Load("CSV/skin");
        

        string logstr = string.Empty;

        

        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
            '\n'
        });
        
        
        // This loop runs through the final element as well; a trailing empty element is dropped by
        // the empty check.
        for (int i = 4; i < array.Length; i++)
        {

            if (array[i] != string.Empty)
            {

                string[] Items = array[i].Split(new char[]
                {
                    '\t'
                });

                logstr = (i - 3).ToString() + " : ";

                SkinItemConfig value = new SkinItemConfig();

                // A row with no id in column 1 is skipped. Every other row must hold numbers in
                // columns 4, 8, 9, 11, 12, 13 and 15, because those are parsed without checks.
                if (Items[1] == string.Empty) { continue; }
                
                value.id = int.Parse(Items[1]);
                value.name = Items[2];
                value.skinId = Items[3];
                
                value.hp = int.Parse(Items[4]);
                
                value.skillIds = Items[5];
                
                value.skinDes = Items[6];
                

                // Column 7 is skipped.
                value.buy = int.Parse(Items[8]);
                value.skinPrice = int.Parse(Items[9]);
                value.unlockConditions = Items[10];
                value.skinType = int.Parse(Items[11]);
                
                value.skinIndex = int.Parse(Items[12]);
                value.skinNew = int.Parse(Items[13]);
                
                value.deathshow = Items[14];
                value.bloodposition = float.Parse(Items[15]);
                 
                SkinCfg.Add(value);
            }
        }

        return SkinCfg;
    }
	
	//exp
    public static Dictionary<int, float> getExpDictionary()
	{
        // Maps each data line's position to the float in column 1. For example, the first line
        // after the header has index 1 and becomes key 1. The cell in column 0 is ignored, and
        // empty lines leave gaps in the keys.
        Dictionary<int, float> expList = new Dictionary<int, float>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/exp");
        
		string LogStr = string.Empty;
		
        string strAll = ta.text;
		string[] array = strAll.Split(new char[]
		{
			'\n'
		});
        
		for (int i = 1; i < array.Length - 1; i++)
		{
			
			if (array[i] != string.Empty)
			{
				string[] array2 = array[i].Split(new char[]
				{
					'\t'
				});

				int key = (int)i;
				LogStr = key.ToString();
				
				float val = float.Parse(array2[1]);
				LogStr += " " + key.ToString() + " " + val.ToString();

				expList.Add(key, val);
			}
		}
        return expList;
    }
	//expb
    public static Dictionary<int, float> getExpDictionaryb()
	{
        // Same parsing as getExpDictionary, but over the CSV/expb asset.
        Dictionary<int, float> expList = new Dictionary<int, float>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/expb");
        
		string LogStr = string.Empty;		
		
        string strAll = ta.text;
		string[] array = strAll.Split(new char[]
		{
			'\n'
		});
        
		for (int i = 1; i < array.Length - 1; i++)
		{
			
			if (array[i] != string.Empty)
			{
				string[] array2 = array[i].Split(new char[]
				{
					'\t'
				});

				int key = (int)i;
				LogStr = key.ToString();
				
				float val = float.Parse(array2[1]);
				LogStr += " " + key.ToString() + " " + val.ToString();

				expList.Add(key, val);
			}
		}
        return expList;
    }
    
	/// <summary>
	/// Collects column 1 of every non-empty line after the header, in file order, with duplicates
	/// kept.
	/// </summary>
	public static List<string> getNameList()
	{
		List<string> nameList = new List<string>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/name");
		        
		string LogStr = string.Empty;

		string strAll = ta.text;
		string[] array = strAll.Split(new char[]
		{
			'\n'
		});
        
		for (int i = 1; i < array.Length - 1; i++)
		{
			
			if (array[i] != string.Empty)
			{
				string[] array2 = array[i].Split(new char[]
				{
					'\t'
				});

				nameList.Add(array2[1]);
			}
		}
        return nameList;
    }

    /// <summary>
    /// Each row becomes a pair of an integer score from column 0 and a ratio kept as unparsed text
    /// from column 1. The list keeps file order.
    /// </summary>
    public static List<BeatData> getBeatDictionary()
    {
        List<BeatData> beatList = new List<BeatData>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/beat");
        string LogStr = string.Empty;
		
        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
		    '\n'
	    });

        for (int i = 1; i < array.Length - 1; i++)
        {

            if (array[i] != string.Empty)
            {
                string[] array2 = array[i].Split(new char[]
			    {
				    '\t'
			    });

                int score = int.Parse(array2[0]);
                LogStr = score.ToString();

                string ratio = array2[1];
                LogStr += " " + ratio;

                BeatData data = new BeatData();
                data.score = score;
                data.ratio = ratio;

                beatList.Add(data);
            }
        }
        return beatList;
    }

    /// <summary>
    /// Collects the integer id in column 0 of each data row, in file order, with duplicates kept.
    /// </summary>
    public static List<int> getUnusualSkill()
    {
        List<int> unusualSkillList = new List<int>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/unusual_skill");
        string LogStr = string.Empty;

        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
		    '\n'
	    });

        for (int i = 1; i < array.Length - 1; i++)
        {

            if (array[i] != string.Empty)
            {
                string[] array2 = array[i].Split(new char[]
			    {
				    '\t'
			    });

                int id = int.Parse(array2[0]);
                LogStr = id.ToString();

                unusualSkillList.Add(id);
            }
        }
        return unusualSkillList;
    }

    /// <summary>
    /// Same single-column id parsing as getUnusualSkill, over the CSV/best_skill asset.
    /// </summary>
    public static List<int> getBestSkill()
    {
        List<int> bestSkillList = new List<int>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/best_skill");
        string LogStr = string.Empty;

        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
		    '\n'
	    });

        for (int i = 1; i < array.Length - 1; i++)
        {

            if (array[i] != string.Empty)
            {
                string[] array2 = array[i].Split(new char[]
			    {
				    '\t'
			    });

                int id = int.Parse(array2[0]);
                LogStr = id.ToString();

                bestSkillList.Add(id);
            }
        }
        return bestSkillList;
    }

    /// <summary>
    /// Returns monster rows as a list in file order; the id is stored on the object, not used as a
    /// key.
    /// </summary>
    public static List<MonsterData> getMonstersDictionary()
    {
        List<MonsterData> monsterList = new List<MonsterData>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/monsters");
        string LogStr = string.Empty;

        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
		    '\n'
	    });

        for (int i = 1; i < array.Length - 1; i++)
        {

            if (array[i] != string.Empty)
            {
                string[] array2 = array[i].Split(new char[]
			    {
				    '\t'
			    });

                // A row with an empty id cell is skipped before any other column is read.
                if (array2[0] == string.Empty) { continue; }
                
                MonsterData value = new MonsterData();

                // These defaults matter only for range, which is the single optional cell. Every
                // other field listed here is overwritten below.
                value.hit = 0;
                value.HP = 0;
                value.id = 0;
                value.range = 0;
                value.shootTime = 0;
                value.shootType = 0;
                value.skillType = 0;
                value.skinId = 0;
                value.strength = 0;
                value.type = EMonsterType.eStandShoot;
                
                value.id = int.Parse(array2[0]);
                LogStr = value.id.ToString();

                value.type = (EMonsterType)int.Parse(array2[1]);
                LogStr += " " + value.type.ToString();

                value.strength = int.Parse(array2[2]);
                LogStr += " " + value.strength.ToString();

                value.shootType = int.Parse(array2[3]);
                LogStr += " " + value.shootType.ToString();

                value.shootTime = int.Parse(array2[4]);
                LogStr += " " + value.shootTime.ToString();

                value.skillType = int.Parse(array2[5]);
                LogStr += " " + value.shootTime.ToString();

                value.hit = float.Parse(array2[6]);
                LogStr += " " + value.hit.ToString();

                value.arrowspeed = float.Parse(array2[7]);
                LogStr += " " + value.arrowspeed.ToString();

                // Column 8 may be empty, in which case range stays 0.
                if (array2[8] != string.Empty)
                {
                    value.range = float.Parse(array2[8]);
                }
                LogStr += " " + value.range.ToString();
                
                // Columns 9 to 13 are required numbers.
                value.skinId = int.Parse(array2[9]);
                value.HP = float.Parse(array2[10]);
                value.exp = float.Parse(array2[11]);

                value.normalPoint = float.Parse(array2[12]);
                value.unusualPoint = float.Parse(array2[13]);

                // Scale uses TryParse, so an unparsable cell gives 0 instead of throwing. The row
                // must still have a column 14.
                float a = 0;
                float.TryParse(array2[14], out a);
                value.scale = a;

                monsterList.Add(value);
            }
        }
        return monsterList;
    }

    /// <summary>
    /// Collects the integer id in column 0 of each data row, in file order.
    /// </summary>
    public static List<int> getAISkill()
    {
        List<int> aiSkillList = new List<int>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/aiskill");
        string LogStr = string.Empty;

        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
		    '\n'
	    });

        for (int i = 1; i < array.Length - 1; i++)
        {

            if (array[i] != string.Empty)
            {
                string[] array2 = array[i].Split(new char[]
			    {
				    '\t'
			    });

                int id = int.Parse(array2[0]);
                LogStr = id.ToString();

                aiSkillList.Add(id);
            }
        }
        return aiSkillList;
    }

    /// <summary>
    /// Maps the player level in column 0 to AI settings for three tiers, indexed 0, 1 and 2. A
    /// repeated level makes Add throw.
    /// </summary>
    public static Dictionary<int, AIAttributeData> getAIAttribute()
    {
        Dictionary<int, AIAttributeData> aiAttrList = new Dictionary<int, AIAttributeData>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/aiattribute");
        string LogStr = string.Empty;

        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
		    '\n'
	    });

        for (int i = 1; i < array.Length - 1; i++)
        {

            if (array[i] != string.Empty)
            {
                AIAttributeData value = new AIAttributeData();

                string[] array2 = array[i].Split(new char[]
			    {
				    '\t'
			    });

                int aKey = int.Parse(array2[0]);
                value.playerLevel = aKey;
                LogStr += value.playerLevel + " ";

                // Columns 1 to 3 each hold a "min-max" pair. For example, "3-5" sets min 3 and max
                // 5 for that tier. Because '-' is the separator, negative values cannot be written
                // here. AIAttributeData must provide arrays of length 3 or more.
                string[] arrayLow = array2[1].Split(new char[] { '-' });

                value.AIMinLevel[0] = int.Parse(arrayLow[0]);
                value.AIMaxLevel[0] = int.Parse(arrayLow[1]);
                LogStr += value.AIMinLevel[0] + " ";
                LogStr += value.AIMaxLevel[0] + " ";

                string[] arrayMid = array2[2].Split(new char[] { '-' });

                value.AIMinLevel[1] = int.Parse(arrayMid[0]);
                value.AIMaxLevel[1] = int.Parse(arrayMid[1]);
                LogStr += value.AIMinLevel[1] + " ";
                LogStr += value.AIMaxLevel[1] + " ";

                string[] arrayHigh = array2[3].Split(new char[] { '-' });

                value.AIMinLevel[2] = int.Parse(arrayHigh[0]);
                value.AIMaxLevel[2] = int.Parse(arrayHigh[1]);
                LogStr += value.AIMinLevel[2] + " ";
                LogStr += value.AIMaxLevel[2] + " ";

                // Columns 4 and 5 each hold three '-'-separated floats, one for each tier. For
                // example, "1.5-2-2.5" gives shootTime [1.5, 2, 2.5].
                string[] arrayTime = array2[4].Split(new char[] { '-' });

                value.shootTime[0] = float.Parse(arrayTime[0]);
                value.shootTime[1] = float.Parse(arrayTime[1]);
                value.shootTime[2] = float.Parse(arrayTime[2]);

                string[] arrayAngle = array2[5].Split(new char[] { '-' });

                value.randomAngle[0] = float.Parse(arrayAngle[0]);
                value.randomAngle[1] = float.Parse(arrayAngle[1]);
                value.randomAngle[2] = float.Parse(arrayAngle[2]);

                value.findDistance = float.Parse(array2[6]);
                LogStr += value.findDistance + " ";

                value.findTime = float.Parse(array2[7]);
                LogStr += value.findTime + " ";

                LogStr = string.Empty;

                aiAttrList.Add(aKey, value);
            }
        }
        return aiAttrList;
    }

    //bb
    public static Dictionary<int, AIAttributeData> getAIAttributeb()
    {
        Dictionary<int, AIAttributeData> aiAttrList = new Dictionary<int, AIAttributeData>();
        TextAsset ta = (TextAsset)Resources.Load("CSV/aiattributeb");
        string LogStr = string.Empty;

        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
		    '\n'
	    });

        for (int i = 1; i < array.Length - 1; i++)
        {

            if (array[i] != string.Empty)
            {
                AIAttributeData value = new AIAttributeData();

                string[] array2 = array[i].Split(new char[]
			    {
				    '\t'
			    });

                int aKey = int.Parse(array2[0]);
                value.playerLevel = aKey;
                LogStr += value.playerLevel + " ";

                string[] arrayLow = array2[1].Split(new char[] { '-' });

                value.AIMinLevel[0] = int.Parse(arrayLow[0]);
                value.AIMaxLevel[0] = int.Parse(arrayLow[1]);
                LogStr += value.AIMinLevel[0] + " ";
                LogStr += value.AIMaxLevel[0] + " ";

                string[] arrayMid = array2[2].Split(new char[] { '-' });

                value.AIMinLevel[1] = int.Parse(arrayMid[0]);
                value.AIMaxLevel[1] = int.Parse(arrayMid[1]);
                LogStr += value.AIMinLevel[1] + " ";
                LogStr += value.AIMaxLevel[1] + " ";

                string[] arrayHigh = array2[3].Split(new char[] { '-' });

                value.AIMinLevel[2] = int.Parse(arrayHigh[0]);
                value.AIMaxLevel[2] = int.Parse(arrayHigh[1]);
                LogStr += value.AIMinLevel[2] + " ";
                LogStr += value.AIMaxLevel[2] + " ";

                string[] arrayTime = array2[4].Split(new char[] { '-' });

                value.shootTime[0] = float.Parse(arrayTime[0]);
                value.shootTime[1] = float.Parse(arrayTime[1]);
                value.shootTime[2] = float.Parse(arrayTime[2]);

                string[] arrayAngle = array2[5].Split(new char[] { '-' });

                value.randomAngle[0] = float.Parse(arrayAngle[0]);
                value.randomAngle[1] = float.Parse(arrayAngle[1]);
                value.randomAngle[2] = float.Parse(arrayAngle[2]);

                value.findDistance = float.Parse(array2[6]);
                LogStr += value.findDistance + " ";

                value.findTime = float.Parse(array2[7]);
                LogStr += value.findTime + " ";

                LogStr = string.Empty;

                aiAttrList.Add(aKey, value);
            }
        }
        return aiAttrList;
    }

    /// <summary>
    /// Flattens every non-empty tab-separated cell from every line after the first into one list.
    /// Duplicates are kept, and cells are not trimmed.
    /// </summary>
    public static List<string> GetSensitiveWord()
    {
        List<string> result = new List<string>();
        TextAsset ta = Resources.Load<TextAsset>("CSV/sensitiveword");

        string strAll = ta.text;
        string[] array = strAll.Split(new char[]
        {
		    '\n'
	    });

        // This loop runs through the final element; a trailing empty element is dropped by the
        // empty check.
        for (int i = 1; i < array.Length; i++)
        {

            if (array[i] != string.Empty)
            {
                string[] array2 = array[i].Split(new char[]
			    {
				    '\t'
			    });
                
                for (int j = 0; j < array2.Length; j++)
                {
                    if (array2[j] == string.Empty) { continue; }

                    result.Add(array2[j]);
                }
                
            }
        }
        return result;
    }
}
