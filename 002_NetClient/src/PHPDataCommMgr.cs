/*
 * Sends requests to a server and hands the reply text, or an error, to a callback as (success,
 * text). Each public method is an iterator to be run as a coroutine: the GET path blocks and
 * finishes in its first step, the HttpWebRequest POST retries and yields every frame while
 * waiting, and the WWW POST polls against a real-time timeout. The HttpWebRequest POST encodes its
 * parameters with PostEncode, while the WWW POST builds an engine form. The class holds no fields,
 * so calls share no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

/// <summary>
/// PHP数据通信管理器
/// </summary>
public class PHPDataCommMgr : Singleton<PHPDataCommMgr>
{
    /// <summary>
    /// 发送Http数据，非加密方式，使用httpGet的Request方式
    /// </summary>
    /// <param name="_PHPDataRequestURL"></param>
    /// <param name="_OnComplete"></param>
    /// <returns></returns>
    public IEnumerator RequestDataForHttpGet(string _PHPDataRequestURL, Action<bool, string> _OnComplete = null)
    {
        // GetResponse blocks the calling thread until the server answers, so all work happens
        // before the coroutine's first step returns.
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_PHPDataRequestURL);
            //设定Request的方式
            request.Method = "GET";
            //设定ContentType
            request.ContentType = "text/html;charset=UTF-8";

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream stream = response.GetResponseStream();
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string ret = reader.ReadToEnd();

            reader.Close();
            stream.Close();

            if (_OnComplete != null)
            {
                _OnComplete(true, ret);
            }
        }
        catch (Exception ex)
        {
            // Unlike the POST methods, the callback here gets the full exception text, stack trace
            // included, not just the message.
            CatDebugger.LogException(ex);
            if (_OnComplete != null)
            {
                _OnComplete(false, ex.ToString());
            }

        }
        yield break;
    }

    /// <summary>
    /// 与服务端通讯，非加密方式，使用httpPost的Request方式
    /// </summary>
    /// <param name="_PHPDataRequestURL"></param>
    /// <param name="_Parameters"></param>
    /// <param name="_retryCount"></param>
    /// <param name="_OnComplete"></param>
    /// <returns></returns>
    public IEnumerator RequestDataForHttpPost(string _PHPDataRequestURL, IDictionary<string, string> _Parameters, int _retryCount = 3, Action<bool, string> _OnComplete = null)
    {
        // ret keeps only the latest attempt's result, so the callback receives either the reply or
        // the message of the final failed attempt.
        bool succeed = false;
        int curRetryTimes = 0;
        string ret = string.Empty;
        // If _retryCount is zero or less, no request is made and the callback gets (false, "").
        while (!succeed && curRetryTimes < _retryCount)
        {
            curRetryTimes++;
            // A fresh container per attempt means cookies never carry over between retries; it is
            // read back into response.Cookies after the reply.
            CookieContainer cc = new CookieContainer();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_PHPDataRequestURL);
            //0.容灾处理 设置后unity通道上超时不再4分钟，
            request.ServicePoint.Expect100Continue = false;
            //1.指定请求方式为POST
            request.Method = "POST";
            //2.定义内容类型为：mimetype
            request.ContentType = "application/x-www-form-urlencoded";
            request.CookieContainer = cc;
            //设置Timeout的值，其值为毫秒。需要指出的是，该方法只能防止到服务器的连接超时。
            request.Timeout = 2000;
            // Both limits are in milliseconds, two seconds each.
            request.ReadWriteTimeout = 2000;
            //3.写入请求数据
            byte[] sendData = System.Text.Encoding.UTF8.GetBytes(PostEncode(_Parameters));
            // The length is the byte count of the encoded body; since PostEncode escapes every
            // non-ASCII character, bytes equal characters, e.g. "a=%E4%B8%AD" is 11 of each.
            request.ContentLength = sendData.Length;
            try
            {
                using (var sendStream = request.GetRequestStream())
                {
                    sendStream.Write(sendData, 0, sendData.Length);
                }
            }
            catch (Exception ex)
            {
                CatDebugger.LogException(ex);
                request.Abort();
                succeed = false;
                ret = ex.Message;
                // continue skips the 0.1 second pause below, so a failed write is retried at once
                // in the same frame.
                continue;
            }

            IAsyncResult asyncResult = null;
            try
            {
                asyncResult = request.BeginGetResponse(null, null);
            }
            catch (Exception ex)
            {
                CatDebugger.LogException(ex);
                request.Abort();
                succeed = false;
                ret = ex.Message;
                continue;
            }
            if (asyncResult == null)
            {
                request.Abort();
                succeed = false;
                ret = "asyncResult is null!";
                continue;
            }
            // 等待服务器响应
            while (!asyncResult.IsCompleted)
            {
                // Yielding once per frame keeps the game running; this loop has no frame limit of
                // its own.
                yield return null;
            }

            HttpWebResponse response = null;//用于进行HTTP访问的response对象
            try
            {
                // EndGetResponse throws a WebException on a timeout or on a 4xx/5xx status, which
                // lands in the catch and counts as a failed attempt.
                response = request.EndGetResponse(asyncResult) as HttpWebResponse; //注意这里对超时异常进行捕捉
                response.Cookies = cc.GetCookies(response.ResponseUri);
                //实例化流对象
                Stream streams = response.GetResponseStream();
                //定义整个字符串
                StreamReader reader = new StreamReader(streams, Encoding.UTF8);
                string text = reader.ReadToEnd();
                //关闭流reader
                reader.Close();
                //关闭streams
                streams.Close();
                //关闭response
                response.Close();
                request.Abort();
                succeed = true;
                ret = text;
            }
            catch (Exception ex)
            {
                succeed = false;

                if (response != null)
                {
                    response.Close();
                }
                request.Abort();
                CatDebugger.LogException(ex);
                ret = ex.Message;
                CatDebugger.LogWarning("http PHP数据通信 Post请求数据失败：" + ret + "已经尝试" + curRetryTimes.ToString() + "次");
            }
            // The pause also runs after the last failed attempt, delaying the callback by 0.1
            // seconds.
            if (!succeed)
                yield return new WaitForSeconds(0.1f);

        }
        // The callback runs once, after the retry loop ends.
        if (_OnComplete != null)
        {
            _OnComplete(succeed, ret);
        }
    }


    /// <summary>
    /// 与服务端通讯，使用WWW的Post方式
    /// Posts the parameters as a form through the engine's WWW and calls _OnComplete once, with
    /// the reply text, or with the error (also when no reply came within _timeOut seconds).
    /// </summary>
    public IEnumerator RequestDataForWWWPost(string _PHPDataRequestURL, IDictionary<string, string> _Parameters, float _timeOut = 10f, Action<bool, string> _OnComplete = null)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> pair in _Parameters)
        {
            // A null value is sent as an empty field rather than left out.
            form.AddField(pair.Key, pair.Value ?? string.Empty);
        }
        CatDebugger.Log("<color=red>www post:</color>" + _PHPDataRequestURL);

        bool succeed = false;
        string ret = string.Empty;
        using (WWW www = new WWW(_PHPDataRequestURL, form))
        {
            // realtimeSinceStartup ignores Time.timeScale, so the timeout still runs out while the
            // game is paused.
            float startTime = Time.realtimeSinceStartup;
            while (!www.isDone && Time.realtimeSinceStartup - startTime < _timeOut)
            {
                yield return null;
            }
            // isDone is checked first so a request cut off by the timeout reports "timeout";
            // leaving the using block disposes the WWW in every case.
            if (!www.isDone)
            {
                ret = "timeout";
            }
            else if (!string.IsNullOrEmpty(www.error))
            {
                ret = www.error;
            }
            else
            {
                succeed = true;
                ret = www.text;
            }
        }
        if (!succeed)
        {
            CatDebugger.LogWarning("www PHP数据通信 Post请求数据失败：" + ret + " " + _PHPDataRequestURL);
        }
        if (_OnComplete != null)
        {
            _OnComplete(succeed, ret);
        }
    }

    /// <summary>
    /// 1.Post方式需要将参数编码
    /// 2.编码器不可使用UTF8，会产生乱码
    /// </summary>
    /// <param name="parameters"></param>
    /// <returns></returns>
    static private string PostEncode(IDictionary<string, string> parameters)
    {
        StringBuilder sb = new StringBuilder();
        // i tells the first pair apart, so only later pairs get a leading "&"; for {a:"1", b:"x
        // y"} the result is "a=1&b=x%20y", in the dictionary's enumeration order.
        int i = 0;
        foreach (KeyValuePair<string, string> pair in parameters)
        {
            if (i > 0)
            {
                sb.AppendFormat("&{0}={1}", Uri.EscapeDataString(pair.Key), Uri.EscapeDataString(pair.Value ?? string.Empty));
            }
            else
            {
                sb.AppendFormat("{0}={1}", Uri.EscapeDataString(pair.Key), Uri.EscapeDataString(pair.Value ?? string.Empty));
            }
            i++;
        }

        string ret = sb.ToString();
        // The whole encoded body, parameter values included, goes to the log.
        CatDebugger.Log("<color=red>http send:</color>" + ret);
        return ret;
    }
}
