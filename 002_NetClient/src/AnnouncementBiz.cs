using System.Collections.Generic;
using LitJson;

/// <summary>
/// The notices shown on the login screen (AnnouncementWin), as the PHP back end sends them
/// (ThirdPlatformConfig.ThirdPlatform_NoticeRequestPEnd).
/// </summary>
public class AnnouncementBiz : CatBizBase
{
    public class AnnouncementContent
    {
        public string title = string.Empty;
        public string content = string.Empty;
    }

    public List<AnnouncementContent> conentList;

    public AnnouncementBiz(List<AnnouncementContent> _conentList)
    {
        conentList = _conentList;
    }

    /// <summary>
    /// The reply is a JSON array of {"title", "content"} or an object holding it under "list".
    /// Text that is no JSON gives no notices.
    /// </summary>
    public static List<AnnouncementContent> Parse(string _text)
    {
        List<AnnouncementContent> result = new List<AnnouncementContent>();
        JsonData root;
        try
        {
            root = JsonMapper.ToObject(_text);
        }
        catch (JsonException e)
        {
            CatDebugger.LogWarning("AnnouncementBiz : 公告解析失败 " + e.Message);
            return result;
        }
        if (root != null && root.IsObject && ((System.Collections.IDictionary)root).Contains("list"))
        {
            root = root["list"];
        }
        for (int i = 0; root != null && root.IsArray && i < root.Count; i++)
        {
            JsonData item = root[i];
            if (item == null || !item.IsObject)
            {
                continue;
            }
            System.Collections.IDictionary dict = item;
            AnnouncementContent content = new AnnouncementContent();
            content.title = dict.Contains("title") && item["title"] != null ? item["title"].ToString() : string.Empty;
            content.content = dict.Contains("content") && item["content"] != null ? item["content"].ToString() : string.Empty;
            result.Add(content);
        }
        return result;
    }
}
