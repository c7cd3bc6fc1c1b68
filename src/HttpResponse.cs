/*
 * Plain holder for one HTTP request's outcome: a success flag, result code, request task id
 * string, error text and raw content bytes with their length.
 */
using LitJson;
// http请求反馈结果
/// <summary>
/// 请求反馈结果类
/// </summary>
public class HttpResponse                                                      
{
    public bool		bSuc = false;                                       
    public long		lResultCode = 0;                                          
    public string szReqTaskGuid = string.Empty;          
    public string szErrorStr = string.Empty;              
    public byte[]   aContent;               
    public int      nContentLen = 0;             
}
