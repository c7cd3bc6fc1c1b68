/*
 * Shapes of the update tips reply; LitJson maps JSON keys onto fields with matching names.
 */
using UnityEngine;

public class UpdateTipsContent
{
    public string channelDownload;
    public string content;
    public int quantum;
    public string title;
    public string clientVersion;
}

public class UpdateTipsData : ServerDataBaseContent
{
    public UpdateTipsContent data;

}
