using UnityEngine;

//获取跑马灯信息
/*
* {
    "key":1,
    "code":0,
    "message":"",
    "data":{
        "value":"跑马灯文本"
    }
}
*/
public class MarqueeServerInfo : ServerDataBaseContent {
	/// <summary>
	/// Carries the marquee text under data.value, as in the sample reply above.
	/// </summary>
	public MarqueeInfo data;
}

public class MarqueeInfo 
{
	public string value = string.Empty;
}
