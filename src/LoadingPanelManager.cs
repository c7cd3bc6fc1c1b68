using UnityEngine;

/// <summary>
/// Loading overlay; the request debug labels are hidden at start.
/// </summary>
public class LoadingPanelManager : MonoBehaviour
{

    public UILabel userIdlabel;
	public UILabel hardId;
	public UILabel requestType;//请求类型
	public UILabel erroCodeLabel;//返回错误码
	public UILabel resultLabel;//请求结果



	// Use this for initialization
	void Start ()
    {
        if(userIdlabel!=null)
            userIdlabel.gameObject.SetActive(false);
        if (hardId != null)
            hardId.gameObject.SetActive(false);
		if (resultLabel != null)
			resultLabel.gameObject.SetActive(false);



		 
	}
	

	//设置请求类型
	public void setResquestType(string type){
	

	}


	//http 返回内容
	public void setResquestResult(string result){
	

	}


	//http 返回状态码
	public void setResquestErrorCode(string errorCode){
		
		
	}

	// Update is called once per frame
	void Update ()
    {
        
	}
}
