/*
 * Sends HTTP GET and POST requests through Unity's WWW class and hands each finished WWW to an
 * optional callback. Every Get and Post overload passes into Request, which starts the Send
 * coroutine on this singleton behaviour. Send builds either a form body or a query string, waits
 * for the download to finish, then calls the delegate. The two Send(int, ...) methods add the
 * game's op-code protocol on top: they post to HttpConstants.HTTP_HOST, parse the reply text as
 * JSON into a ResponseVO and pass its err and data to the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Http : SingletonMonoBehaviour<Http>  {
    public delegate void HttpCallback(int optCode, int errCode, object responseData);
    public delegate void HttpCallback<T>(int optCode, int errCode, T responseData);

    public delegate void Respond(WWW www);

    public void Get(string url, Respond respondDelegate = null) {
        Get(url, null, respondDelegate);
    }
    public void Get(string url, Dictionary<string, string> query, Respond respondDelegate = null) {
        Request(url, query, false, null, respondDelegate);
    }

    public void Post(string url, Dictionary<string, string> query, Respond respondDelegate = null) {
        Post(url, query, null, respondDelegate);
    }
    public void Post(string url, Dictionary<string, byte[]> datas, Respond respondDelegate = null) {
        Post(url, null, datas, respondDelegate);
    }
    public void Post(string url, Dictionary<string, string> query, Dictionary<string, byte[]> datas, Respond respondDelegate = null) {
        Request(url, query, true, datas, respondDelegate);
    }

    public void Request(string url, Dictionary<string, string> query, bool isPost, Dictionary<string, byte[]> datas, Respond respondDelegate) {
        StartCoroutine(Send(url, query, isPost, datas, respondDelegate));
    }

    protected IEnumerator Send(string url, Dictionary<string, string> query, bool isPost, Dictionary<string, byte[]> datas, Respond respondDelegate) {
        WWW www;

        // POST puts text fields and binary parts in one WWWForm, so both dictionaries can be sent
        // in a single request.
        if (isPost) {
            WWWForm form = new WWWForm();
            if (query != null && query.Count > 0) {
                foreach (KeyValuePair<string, string> kv in query) {
                    form.AddField(kv.Key, kv.Value);
                }
            }
            if (datas != null && datas.Count > 0) {
                foreach (KeyValuePair<string, byte[]> kv in datas) {
                    form.AddBinaryData(kv.Key, kv.Value);
                }
            }
            www = new WWW(url, form);
        }
        else {
            // isFirst is true only when the URL has no '?', so the first pair opens the query and
            // later pairs use '&'. For example, "a.php" with {x:1, y:2} becomes "a.php?x=1&y=2",
            // while "a.php?op=3" becomes "a.php?op=3&x=1&y=2".
            bool isFirst = (url.IndexOf('?') == -1);
            if (query != null && query.Count > 0) {
                foreach (KeyValuePair<string, string> kv in query) {
                    url = url + (isFirst ? '?' : '&') + kv.Key + '=' + kv.Value;
                    isFirst = false;
                }
            }
            www = new WWW(url);
        }

        // Yielding the WWW pauses the coroutine until the request completes, whether it succeeds
        // or fails, so the delegate always sees a finished request.
        yield return www;

        if (respondDelegate != null) {
            respondDelegate(www);
        }
    }

    public void Send(int optCode, string jsonData, HttpCallback callback) {
        string host                 = HttpConstants.HTTP_HOST;
        Dictionary<string, string> d= new Dictionary<string, string>();
        d.Add("op", optCode.ToString());
        d.Add("data", jsonData);
        
        Post(host, d, (www) => {
            Hashtable jsonTable     = MiniJsonExtensions.hashtableFromJson(www.text);
            ResponseVO parsedData   = ResponseVO.GetNew(jsonTable);
            // The callback fires only when the reply decodes to a table holding both "err" and
            // "data"; any other reply is dropped without a call.
            if(parsedData != null)
                callback(optCode, parsedData.err, parsedData.data);
        });
    }

    public void Send(int optCode, byte[] jsonData, HttpCallback callback) {
        // The op code travels in the URL here, because the form carries only the binary "data"
        // part.
        string host                 = HttpConstants.HTTP_HOST + "?op=" + optCode;
        Dictionary<string, byte[]> d= new Dictionary<string, byte[]>();
        d.Add("data", jsonData);

        Post(host, d, (www) => {
            Hashtable jsonTable     = MiniJsonExtensions.hashtableFromJson(www.text);
            ResponseVO parsedData  = ResponseVO.GetNew(jsonTable);
            if(parsedData != null)
                callback(optCode, parsedData.err, parsedData.data);
        });
    }
}
