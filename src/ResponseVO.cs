/*
 * Holds the server's reply envelope: an integer error code and the raw decoded payload.
 */
using System.Collections;

public class ResponseVO: BaseVO {
    public int err;
    public object data;

    /// <summary>
    /// Returns null unless both keys exist. For example, {"err":0,"data":[...]} gives err 0 with
    /// data as an ArrayList, while {"err":1} gives null, so Http.Send skips its callback.
    /// </summary>
    public static ResponseVO GetNew(Hashtable parsedData) {
        if (parsedData == null || !parsedData.ContainsKey("err")) {
            return null;
        }
        if (!parsedData.ContainsKey("data")) {
            return null;
        }

        return new ResponseVO {
            err     = int.Parse(parsedData["err"].ToString()),
            data    = parsedData["data"]
        };
    }
}
