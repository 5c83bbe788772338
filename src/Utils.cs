/*
 * Static helpers: component lookup up a hierarchy, prefab instantiation and child reuse, delayed
 * callbacks, and number, time, colour and geometry helpers. One group treats non-negative integers
 * held as decimal digit strings. StringAdd and StringSub work digit by digit from the right after
 * zero-padding both strings to equal length. IsBig and IsZero compare such strings, TrimLeftZero
 * normalises them, and FormatGold shortens them with a unit suffix. DelayFunction is a coroutine
 * and has to be run with StartCoroutine.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Utils
{
    /// <summary>
    /// The Unix epoch converted to local time, so GetTimestamp on a local DateTime gives seconds
    /// since the epoch, truncated by the int cast.
    /// </summary>
    public static readonly DateTime datetime1970 = new DateTime(1970, 1, 1).ToLocalTime();

    public delegate void DelayCallback();

    /// <summary>
    /// Checks go itself first, then each ancestor up to the root. It returns the nearest T, or null
    /// if go is null or no T is found.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return default(T);
        }
        var comp = go.GetComponent<T>();

        if (comp != null)
        {
            return comp;
        }

        var tParent = go.transform.parent;
        while (tParent != null && comp == null)
        {
            comp = tParent.gameObject.GetComponent<T>();
            tParent = tParent.parent;
        }
        return comp;
    }

    /// <summary>
    /// Loads the prefab at the Resources path Prefabs/AtlasSprite/atlasName/fileName and returns
    /// the sprite on its SpriteRenderer, or null when the prefab has none.
    /// </summary>
    public static Sprite GetAtlasSprite(string atlasName, string fileName)
    {
        var path = string.Format("Prefabs/AtlasSprite/{0}/{1}", atlasName, fileName);
        var com = Resources.Load<GameObject>(path).GetComponent<SpriteRenderer>();
        if (com != null)
        {
            return com.sprite;
        }
        return null;
    }


    /// <summary>
    /// Waits delay seconds of scaled game time, then invokes cb if it is not null.
    /// </summary>
    public static IEnumerator DelayFunction(float delay, DelayCallback cb)
    {
        yield return new WaitForSeconds(delay);
        if (cb != null)
        {
            cb();
        }
    }

    public static int GetMax(int a, int b)
    {
        // The arithmetic shift copies the sign bit of a - b, so c is -1 (all bits set) when a < b
        // and 0 otherwise, and the masks pick b or a. Example: a = 3 and b = 5 give c = -1 and a
        // result of 5.
        var c = a - b >> 31;
        return (a & ~c) | (b & c);
    }

    public static int GetMin(int a, int b)
    {
        // Same mask as GetMax with the roles swapped: a = 3 and b = 5 give c = -1 and return 3.
        var c = a - b >> 31;
        return (a & c) | (b & ~c);
    }

    public static float GetAngle(Vector3 pos1, Vector3 pos2)
    {
        // Returns radians in (-π/2, π/2) from the slope alone, so opposite directions give the
        // same angle. Equal x values divide by zero, giving ±π/2, or NaN when the points coincide.
        return Mathf.Atan((pos2.y - pos1.y) / (pos2.x - pos1.x));
    }

    // 加法
    public static string StringAdd(string a, string b)
    {
        StringBuilder sb = new StringBuilder();

        int aLen = a.Length;
        int bLen = b.Length;
        int addForwardBit = 0;

        // Padding the shorter string with leading zeros lines up the digits by place, so index i
        // is the same place in both strings.
        if (aLen > bLen)
        {
            b = b.PadLeft(aLen, '0');
        }
        else
        {
            a = a.PadLeft(bLen, '0');
        }

        int tempBit = 0;
        // Example "95" + "7": b becomes "07"; 5+7=12 gives digit 2 and carry 1; 9+0+1=10 gives
        // digit 0 and carry 1; the final carry is prepended, making "102".
        for (int i = a.Length - 1; i >= 0; i--)
        {
            // Subtracting 0x30, the code of '0', turns each digit character into its value.
            tempBit = a[i] - 0x30 + (b[i] - 0x30) + addForwardBit;
            addForwardBit = tempBit / 10;
            sb.Insert(0, tempBit % 10);
        }

        if (addForwardBit != 0)
        {
            sb.Insert(0, addForwardBit);
        }
        return sb.ToString();
    }

    // 减法
    public static string StringSub(string a, string b)
    {
        // Assumes a is not smaller than b, which IsBig can check first.
        StringBuilder sb = new StringBuilder();

        int aLen = a.Length;
        int bLen = b.Length;
        int subForwardBit = 0;

        if (aLen > bLen)
        {
            b = b.PadLeft(aLen, '0');
        }
        else
        {
            a = a.PadLeft(bLen, '0');
        }

        int tempBit = 0;
        // Example "102" - "7": b becomes "007"; 2-7=-5 becomes 5 with borrow 1; 0-0-1=-1 becomes 9
        // with borrow 1; 1-0-1=0; the result "095" is trimmed to "95".
        for (int i = a.Length - 1; i >= 0; i--)
        {
            tempBit = a[i] - 0x30 - (b[i] - 0x30) - subForwardBit;
            // Integer division truncates toward zero, so differences from -1 to -9 give 0 here;
            // the branch below then sets the borrow to 1 and adds 10.
            subForwardBit = tempBit / 10;
            if (tempBit < 0)
            {
                subForwardBit = 1;
                tempBit = tempBit + 10;
            }
            sb.Insert(0, tempBit % 10);
        }
        if (subForwardBit != 0)
        {
            sb.Insert(0, subForwardBit);
        }
        return TrimLeftZero(sb.ToString());
    }

    // a是否比b大 true 大  false 小  若是相等则返回true
    public static bool IsBig(string a, string b)
    {
        int aLen = a.Length;
        int bLen = b.Length;
        if (aLen > bLen)
        {
            b = b.PadLeft(aLen, '0');
        }
        else
        {
            a = a.PadLeft(bLen, '0');
        }

        int result = 0;
        bool isBig = true;
        // After padding, both strings have equal length, so the first differing digit from the
        // left decides and equal strings fall through to true. Leading zeros don't matter: "007"
        // and "7" count as equal.
        for (int i = 0; i < a.Length; i++)
        {
            result = a[i] - b[i];
            if (result > 0)
            {
                return true;
            }
            else if (result == 0)
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return isBig;
    }

    public static bool IsZero(string a)
    {
        // Returns true when no character is above '0', which includes the empty string.
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] - 0x30 > 0)
            {
                return false;
            }
        }
        return true;
    }

    public static string TrimLeftZero(string a)
    {
        var temp = new StringBuilder();

        bool isBegin = false;;
        int aLen = a.Length;
        // Skips leading characters that are not above '0' until the first nonzero digit, but
        // always keeps the last character. So "0120" gives "120", "000" gives "0", and an empty
        // string stays empty.
        for (int i = 0; i < aLen; i++)
        {
            if ( isBegin || i == aLen - 1)
            {
                temp.Append(a[i]);
            }
            else
            {
                if (a[i] - 0x30 > 0)
                {
                    temp.Append(a[i]);
                    isBegin = true;
                }
            }
        }
        return temp.ToString();
    }

    /// <summary>
    /// 创建预设
    /// </summary>

    public static  GameObject CreatePrefab(GameObject prefab, Transform parent)
    {

        var go = UnityEngine.Object.Instantiate(prefab);
        // The object is parented first and its local values are reset afterwards, so scale 1 and
        // zero position are relative to the new parent.
        if (parent != null)
        {
           go.transform.SetParent(parent);
        }
        go.transform.localScale = Vector3.one;

        var rect = go.transform as RectTransform;
        if (rect == null)
        {
            go.transform.localPosition = Vector3.zero;
        }
        else
        {
            // For UI objects, a zero sizeDelta makes the rect exactly match its anchor area, and
            // the anchored position is zeroed instead of localPosition.
            rect.sizeDelta = Vector2.zero;
            rect.anchoredPosition3D = Vector3.zero;
        }
        return go;
    }

    public static T[] GetGameObjectFromParent<T>(GameObject prefab, GameObject parent, int createNumber) where T : MonoBehaviour
    {
        T[] aGameObject = new T[createNumber];

        // Fills the first slots with T components already under parent, instantiates prefab for
        // the rest, then destroys any surplus at once. Example: 2 existing with createNumber 5
        // creates 3; 5 existing with createNumber 2 destroys the last 3.
        var coms = parent.GetComponentsInChildren<T>();
        T com = null;
        for (int i = 0; i < createNumber; i++)
        {
            if (i < coms.Length)
            {
                com = coms[i];
            }
            else
            {
                GameObject go = CreatePrefab(prefab, parent.transform);
                // If prefab carries no T, this slot holds null.
                com = go.GetComponent<T>();
            }
            aGameObject[i] = com;
        }

        for (int i = createNumber; i < coms.Length; i++)
        {
            com = coms[i];
            UnityEngine.Object.DestroyImmediate(com.gameObject);
        }

        return aGameObject;
    }

    static float GetRate(int goldBit)
    {
        // goldBit + 1 is the number of digits in the leading group. Scaling the first four digits
        // by 0.001, 0.01 or 0.1 leaves exactly that many digits before the decimal point.
        if (goldBit == 1)
        {
            return 0.01f;
        }
        else if (goldBit == 2)
        {
            return 0.1f;
        }
        return 0.001f;
    }

    public static string FormatGold(string gold)
    {
        var goldLen = gold.Length;
        // Each unit covers three more digits: lengths 1 to 3 give index 0 and lengths 4 to 6 give
        // index 1. Lengths of 25 or more exceed index 7 and return a fixed capped text.
        int goldUnit = (goldLen - 1) / 3;
        if (goldUnit > 7)
        {
            return "999.99cc";
        }

        var formartGold = "Undefine";
        // Example "12345" (length 5): unit (5-1)/3 = 1, rate index 4 % 3 = 1 gives 0.01, and 1234
        // * 0.01 formats as 12.34 with the suffix of that unit.
        var rate = GetRate((goldLen - 1) % 3);
        switch ((GoldUnit)goldUnit)
        {
            case GoldUnit.GU_None:
                // This case shows the digits as given, minus leading zeros.
                formartGold = TrimLeftZero(gold);
                break;
            case GoldUnit.GU_K:
                formartGold = string.Format("{0:0.00}k", Convert.ToInt32(gold.Substring(0, 4)) * rate);
                break;
            case GoldUnit.GU_M:
                formartGold = string.Format("{0:0.00}m", Convert.ToInt32(gold.Substring(0, 4)) * rate);
                break;
            case GoldUnit.GU_B:
                formartGold = string.Format("{0:0.00}b", Convert.ToInt32(gold.Substring(0, 4)) * rate);
                break;
            case GoldUnit.GU_T:
                formartGold = string.Format("{0:0.00}t", Convert.ToInt32(gold.Substring(0, 4)) * rate);
                break;
            case GoldUnit.GU_aa:
                formartGold = string.Format("{0:0.00}aa", Convert.ToInt32(gold.Substring(0, 4)) * rate);
                break;
            case GoldUnit.GU_bb:
                formartGold = string.Format("{0:0.00}bb", Convert.ToInt32(gold.Substring(0, 4)) * rate);
                break;
            case GoldUnit.GU_cc:
                formartGold = string.Format("{0:0.00}cc", Convert.ToInt32(gold.Substring(0, 4)) * rate);
                break;
        }

        // Removes a ".00" left by the format, so "1.00k" becomes "1k", while "123.40k" keeps its
        // trailing zero.
        return formartGold.Replace(".00", System.String.Empty);
    }

    public static bool IsInRect(Vector3 point, Vector3 leftDown, Vector3 rightUp)
    {
        var x = point.x;
        var y = point.y;

        // Builds the corners counter-clockwise from leftDown: (x1,y1) bottom-left, (x2,y2)
        // bottom-right, (x3,y3) top-right, (x4,y4) top-left; only x and y are used.
        var x1 = leftDown.x;
        var y1 = leftDown.y;

        var x2 = rightUp.x;
        var y2 = leftDown.y;

        var x3 = rightUp.x;
        var y3 = rightUp.y;

        var x4 = leftDown.x;
        var y4 = rightUp.y;

        // Each product multiplies the cross products of the point against two opposite edges. It
        // is at most zero when the point lies between those edges or on one, so both tests
        // together mean inside or on the border.
        if(Multiply(x, y, x1, y1, x2, y2) * Multiply(x, y, x4, y4, x3, y3) <= 0 && Multiply(x, y, x4, y4, x1, y1) * Multiply(x, y, x3, y3, x2, y2) <= 0)
        {
            return true;
        }

        return false;
    }

    // 叉乘
    private static float Multiply(float p1x, float p1y, float p2x, float p2y, float p0x, float p0y)
    {
        // Cross product of (p1 - p0) and (p2 - p0): its sign tells which side of the line through
        // p0 and p2 the point p1 lies on, and it is zero when the three are collinear.
        return ((p1x - p0x) * (p2y - p0y) - (p2x - p0x) * (p1y - p0y));
    }

    /// <summary>
    /// Hex => Color
    /// </summary>
    public static Color ToRGBColor(string colorStr)
    {
        if (colorStr.Length == 0)
        {
            return Color.black;
        }
        // Expects six hex digits RRGGBB without '#'; Convert.ToInt32 with base 16 accepts the 0x
        // prefix. "FF8000" gives (1, 0.502, 0) with alpha 1, and fewer than six characters make
        // Substring throw.
        var value = "0x";
        var r = System.Convert.ToInt32(value + colorStr.Substring(0, 2), 16);
        var g = System.Convert.ToInt32(value + colorStr.Substring(2, 2), 16);
        var b = System.Convert.ToInt32(value + colorStr.Substring(4, 2), 16);
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    // Color => Hex
    public static string ToHexColor(Color color)
    {
        var temp = "0";
        // Each channel is scaled to 0-255 and rounded by adding 0.5 before truncation, then
        // written as two lowercase hex digits: Color(1, 0.5, 0) gives "#ff8000".
        var sR = System.Convert.ToString((int)(color.r * 255 + 0.5f), 16).PadLeft(2, '0');
        if (sR == temp)
        {
            sR = "00";
        }
        var sG = System.Convert.ToString((int)(color.g * 255 + 0.5f), 16).PadLeft(2, '0');
        if (sG == temp)
        {
            sG = "00";
        }
        var sB = System.Convert.ToString((int)(color.b * 255 + 0.5f), 16).PadLeft(2, '0');
        if (sB == temp)
        {
            sB = "00";
        }
        return string.Format("#{0}{1}{2}", sR, sG, sB);
    }

    public static int GetTimestamp(DateTime dt)
    {
        return (int)(dt - datetime1970).TotalSeconds;
    }

    // 格式化时间 返回s、min、h，时间最大单位为h  hh  mm  ss 返回
    public static string FormatTime(int times)
    {
        if(times <= 0)
        {
            return string.Empty;
        }
        // Up to 60 seconds are shown as seconds (60 gives "60s"). Under an hour they are shown as
        // minutes and seconds (125 gives "2m5s"). Otherwise they are shown as hours and minutes
        // with the seconds dropped (3725 gives "1h2m").
        if(times <= 60)
        {
            return string.Format("{0}s", times);
        }
        else if(times < 3600)
        {
            var s = times % 60;
            var m = times / 60 % 60;
            return string.Format("{0}m{1}s", m, s);
        }
        var mi = times / 60 % 60;
        var h = times / 3600;
        return string.Format("{0}h{1}m", h, mi);
    }

    public static string FormatTime2(int times)
    {
        if (times <= 0)
        {
            return string.Empty;
        }
        // Minutes and seconds are zero-padded to two digits while hours are not and may exceed 24:
        // 3725 gives "1:02:05" and 90000 gives "25:00:00".
        var s = times % 60;
        var sStr = s.ToString();
        if (s < 10)
        {
            sStr = string.Format("0{0}", sStr);
        }

        var mi = times / 60 % 60;
        var miStr = mi.ToString();
        if(mi < 10)
        {
            miStr = string.Format("0{0}", miStr);
        }

        var h = times / 3600;

        return string.Format("{0}:{1}:{2}", h, miStr, sStr);
    }

    //概率函数
    public static bool RandomRate(int rate)
    {
        // Range(0, 100) yields 0 to 99 and the test is <, so rate n succeeds with probability
        // n/100.
        var b = UnityEngine.Random.Range(0, 100);
        // A rate of 0 or below never succeeds, and 100 or above always does.
        if(b < rate)
        {
            return true;
        }
        return false;
    }
}
