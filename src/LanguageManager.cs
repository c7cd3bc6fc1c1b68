/*
 * Loads a tab-separated language table from Resources, picks the display language from storage or
 * from the device, and looks up text by key for that language. The constructor fixes the
 * SystemLanguage for each ELanguageType. OnStart then picks and stores the language, and LoadData
 * fills data with one key-to-text dictionary per language column. getLanguageByTID reads from the
 * current language's dictionary, and updateUILanguage notifies the UI after a change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class LanguageManager : Singleton<LanguageManager> {
	
	public Dictionary<ELanguageType, SystemLanguage> languageMap;
	//当前language
	private SystemLanguage type = SystemLanguage.English;
	//当前data
	public Dictionary<SystemLanguage, Dictionary<string, string>> data;
	
	public LanguageManager() : base() {
		languageMap = new Dictionary<ELanguageType, SystemLanguage>();
		languageMap.Add (ELanguageType.eCN, SystemLanguage.ChineseSimplified);
		languageMap.Add (ELanguageType.eEN, SystemLanguage.English);
		languageMap.Add (ELanguageType.eBaXi, SystemLanguage.Portuguese);
		languageMap.Add (ELanguageType.eES, SystemLanguage.Spanish);
		languageMap.Add (ELanguageType.eRU, SystemLanguage.Russian);
		languageMap.Add (ELanguageType.eCN_TR, SystemLanguage.ChineseTraditional);
		languageMap.Add (ELanguageType.eJP, SystemLanguage.Japanese);
		languageMap.Add (ELanguageType.eKR, SystemLanguage.Korean);
		
		type = SystemLanguage.English;
		
		data = new Dictionary<SystemLanguage, Dictionary<string, string>>();
	}

	public void OnStart() {
		//获取手机语言
		type = Application.systemLanguage;
		
		// A stored value of zero means no language was saved yet. In that case the device language
		// is used, any value outside the nine handled ones becomes English, generic Chinese
		// becomes ChineseSimplified, and the result is saved so later starts take the else branch.
		if(Singleton<NativeDataManager>.Instance.GetLanguage() == 0) {
			if(type != SystemLanguage.ChineseSimplified && type != SystemLanguage.ChineseTraditional && 
				type != SystemLanguage.English && type != SystemLanguage.Portuguese && 
				type != SystemLanguage.Spanish && type != SystemLanguage.Russian && type != SystemLanguage.Chinese &&
				type != SystemLanguage.Japanese && type != SystemLanguage.Korean){
					type = SystemLanguage.English;
			}
			if(type == SystemLanguage.Chinese){
				type = SystemLanguage.ChineseSimplified;
			}
			//设定语言
			Singleton<NativeDataManager>.Instance.SetLanguage(type);
			setLanguageType(type);
		} else {
			setLanguageType((SystemLanguage) Singleton<NativeDataManager>.Instance.GetLanguage());
		}
		// LoadData fills data with Add, so OnStart must run only once; a second call throws on the
		// first language already present.
		LoadData();
	}
	
	//读取csv表格
	private void LoadData() {
		TextAsset t = (TextAsset)Resources.Load ("CSV/language");
		string dataString = t.text;
		
		string[] datas = dataString.Split('\n');
		//取出真实数据量
		int dataCount = 0;
		// The first four split pieces are header rows, and the last piece is skipped, which drops
		// the empty string left by a trailing newline. For example, 4 header lines plus 10 rows
		// and a final newline split into 15 pieces, and indexes 4 to 13 are counted.
		for( int i = 4; i < datas.Length -1; i++) {
			if(datas[i] == string.Empty) {
				continue;
			}
			dataCount++;
		}
		//除以'\t'知道有多少列
		string[] firstSplit = datas[0].Split('\t');
		int columnCount = firstSplit.Length;
		
		//建立数组
		string[,] realData = new string[dataCount,columnCount];
		//开始行
		int row = 0;
		for( int i = 4; i < datas.Length -1; i++) {
			if(datas[i] == string.Empty) {
				continue;
			}
			string[] moreSplit = datas[i].Split('\t');
			//开始列
			for(int j = 0; j < moreSplit.Length; j++) {
				// Rows are sized from the first line's column count, so a row with more tab fields
				// throws IndexOutOfRangeException, and a shorter row leaves null cells.
				realData[row,j] = moreSplit[j];
			}
			row++;
		}
		Debugger.Log("data length:" + realData.GetLength(1));
		
		// Column 1 is the key, and each column from 3 on is one language mapped through
		// (ELanguageType)(j - 2): column 3 uses enum value 1 and column 4 uses value 2. A repeated
		// key makes Add throw.
		for( int j = 3; j < realData.GetLength(1); j++) {
			Debugger.Log("j:" + j);
			Dictionary<string, string> tempDic = new Dictionary<string, string>();
			for( int i = 0; i < realData.GetLength(0); i++) {
				tempDic.Add(realData[i,1], realData[i,j]);
			}
			data.Add(languageMap[(ELanguageType)(j-2)], tempDic);	
		}
	}
	//设置语言
	public void setLanguageType(SystemLanguage _type) {
		DeviceHelper.pullCloudDataByLanguage(_type, SystemLanguage.English);
        type = _type;
	}
	//获取语言
	public SystemLanguage getLanguageType() {	
		return type;
	}
	
	public string getLanguageByTID(string tid) {
		// A missing language or key returns a marker string built from the language and key
		// instead of throwing, so callers always get a string.
		if(!data.ContainsKey(type)) {
			string failString = new StringBuilder("无").Append(type).ToString();
			if(Debugger.ifLog) {
				Debugger.Log(failString);
			}
			return failString;
		} else if(!data[type].ContainsKey(tid)){
			string failString = new StringBuilder("无").Append(type).Append(" - ").Append(tid).ToString();
			if(Debugger.ifLog) {
				Debugger.Log(failString);
			}
			return failString;
		}
		
		return data[type][tid];
	}
	
	public void updateUILanguage() {
		EventDispatcher.instance.InvokeEvent(EventNameList.eEventRefreshLanguage, null);
		//----计时器----
		if(GameLogic.UITimeController != null) GameLogic.UITimeController.updateUILanguage();
        //----退出按钮1s后变成返回游戏----
        if (Singleton<GameValues>.Instance.quitBtnLabel != null)
        {
            Singleton<GameValues>.Instance.quitBtnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("quitGameOver");
        }
	}
}
