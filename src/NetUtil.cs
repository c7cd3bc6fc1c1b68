/*
 * Static helpers for network code: a zero-terminated UTF-8 buffer, a diff of hero lists,
 * timestamps, unescaping of JSON nested inside strings, turning a position offset into one of four
 * directions, and stripping characters from user text. The methods share no state apart from the
 * OutStr character set used by replaceSpecialString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using LitJson;

//请求参数帮助类
public class NetUtil
{
	public static string OutStr = "{}()[]<>,.?;':~!@#$%^&_=+-/";

	public static byte[] string2Byte(string data)
	{
        byte[] dataByte = Encoding.UTF8.GetBytes(data);
		// The buffer is 10 bytes longer than the text, and the byte after the text is set to 0
		// while the rest stay 0; "ab" gives 12 bytes: a, b, then ten zeros.
		byte[] endByte = new byte[dataByte.Length + 10];
		int i = 0;
		for ( i = 0 ; i < dataByte.Length ; i++ ) {
			endByte[i] = dataByte[i];
		}
		endByte[i] = 0x00;    // \0
		return endByte;
	}

	public static List<long> getDeathHeros(List<SocketHeroData> oldList,List<SocketHeroData> newList)
	{
		List<long> deadHeros = new List<long>();
		int oldLen = oldList.Count;
		if(oldLen == 0)
			return deadHeros;
		for(int i = 0 ;i < oldLen ;i ++)
		{
			// isDead is set when the old entity is still present, so the ids missing from newList
			// are returned: old {1,2,3} and new {2} give [1,3].
			bool isDead = false;
			for(int j = 0,nLen = newList.Count;j < nLen;j ++)
			{
				if(oldList[i].entityId == newList[j].entityId)
				{
					isDead = true;
					break;
				}
			}
			if(!isDead)
				deadHeros.Add(oldList[i].entityId);
		}
		return deadHeros;
	}

	// 将list中数据copy到一个全新的list中
	public static List<string> getList(ICollection<string> oldList)
	{
		List<string> newList = new List<string>();
		foreach(string str in oldList) {
			newList.Add(str);
		}
		return newList;
	}

	//获取当前时间戳（毫秒）
	public static long GetTimeStamp()
	{
		// Both times are local, so their difference is milliseconds since the Unix epoch, rounded
		// half away from zero.
		DateTime curTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0)); //获取当地时间
		DateTime nowTime = DateTime.Now;
		long tempTime = (long)Math.Round((nowTime - curTime).TotalMilliseconds, MidpointRounding.AwayFromZero);
		return tempTime;
	}
	
	public static DateTime ConverIntDataTime(uint d)
	{
		DateTime time = DateTime.MinValue;
		time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(d);
		return time;
	}
	
	public static string replaceString(string data)
	{
		// Example: {"d":"{\"n\":1}"} becomes {"d":{"n":1}}. Every backslash is removed, including
		// ones inside ordinary string values.
		data = data.Replace("\\", string.Empty);
		data = data.Replace("\"{", "{");
		data = data.Replace("}\"", "}");
		return data;
	}
	
	public static string replaceStringSingle(string data)
	{
		data = data.Replace("'{", "{");
		data = data.Replace("}'", "}");
		return data;
	}
	
	/// <summary>
	/// 替换jsondata中的特殊字符串变为json
	/// </summary>
	/// <returns>The json data.</returns>
	/// <param name="jsonData">Json data.</param>
	public static JsonData replaceJsonData(JsonData jsonData)
	{
		string str = jsonData.ToJson();
		str = str.Replace("\\", string.Empty);
		str = str.Replace("\"{", "{");
		str = str.Replace("}\"", "}");
		return JsonMapper.ToObject(str);
	}

	public static EDirectionState getDir(Vector3 formPos,Vector3 targetPos)
	{
		float angel = getTargetAngle(formPos,targetPos);
		EDirectionState dir = EDirectionState.Up;
		Debugger.Log("angle ==="+angel);
		// getTargetAngle returns values in (0, 360]; 360 matches none of these ranges and keeps
		// the initial Up.
		if((angel >= 315 && angel < 360) || (angel >= 0 && angel < 45))
		{
			dir = EDirectionState.Up;
		}
		else if(angel >= 45 && angel < 135)
		{
			dir = EDirectionState.Right;
		}
		else if(angel >= 135 && angel < 225)
		{
			dir = EDirectionState.Down;
		}
		else if(angel >= 225 && angel < 315)
		{
			dir = EDirectionState.Left;
		}
		return dir;
	}

	public static float getTargetAngle(Vector3 formPos,Vector3 targetPos)
	{
		// Traced: a target toward +z gives 360, -x gives 90, -z gives 180 and +x gives 270; equal
		// positions give 270.
		float tempAngle = Mathf.Atan2(targetPos.z - formPos.z , targetPos.x - formPos.x) * 180 / Mathf.PI;
		if(tempAngle > 90 && tempAngle <= 180)
			tempAngle = 90 + 360 - tempAngle;
		else
			tempAngle = 90 - tempAngle;
		tempAngle = 360 - tempAngle;
		return tempAngle;
	}
	
	//去除非法字符
	public static string replaceSpecialString(string str)
	{
		// Removes surrogate code units (such as those forming emoji), double quotes, literal
		// backslash-n, -r and -t sequences, spaces, and then every character of OutStr; "a b!c"
		// becomes "abc".
		var output = Regex.Replace(str.Trim(), @"\p{Cs}", "");
		output = output.Replace("\"", string.Empty);
		output = output.Replace("\\n", string.Empty);
		output = output.Replace("\\r", string.Empty);
		output = output.Replace("\\t", string.Empty);
		output = output.Replace(" ", string.Empty);

		char[] temp = OutStr.ToCharArray();
		for(int i = 0, nLen = temp.Length; i < nLen; i ++)
		{
			output = output.Replace(temp[i].ToString(), string.Empty);
		}
		
		return output;
	}
}
