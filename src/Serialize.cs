/// <summary>
/// 将json对象导出为一个JSON格式的字符串；
/// 从一个JSON格式的字符串中导出一个json对象；
/// Wed Jul  1 10:00:32 2015
/// </summary>

public class Serialize
{
	public Serialize ()
	{
		
	}
	
	/// <summary>
	/// Encode this instance.
	/// 将json对象编码为一个JSON格式的字符串
	/// </summary>
	/// <returns>The encode.</returns>
	public virtual string encode ()
	{
		// LitJson maps the runtime type's public fields and properties, so subclasses are
		// serialised in full without overriding this.
		return LitJson.JsonMapper.ToJson(this);
	}
}
