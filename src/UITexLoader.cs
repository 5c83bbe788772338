/*
 * Loads an image file from the path in texname when the object starts and shows it on this
 * object's Image. ReadPNG reads the whole file into memory, LoadFromFile decodes it into a
 * texture, and Start wraps that texture in a sprite. LoadBundle and Decryption form a separate
 * path that loads an asset bundle from bytes XOR-encoded with a repeating key.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UITexLoader : MonoBehaviour {

    public string texname;

    Texture2D m_Tex;

	// Use this for initialization
	void Start()
    {
        LoadFromFile(texname);
        Sprite tempSP = new Sprite();
        // The Rect covers the whole texture, and the (0,0) pivot puts the sprite's origin at its
        // bottom-left corner.
        tempSP = Sprite.Create(m_Tex, new Rect(0f, 0f, m_Tex.width, m_Tex.height), new Vector2(0, 0));
        GetComponent<Image>().sprite = tempSP;
    }

    void LoadFromFile(string path)
    {
        // The 1x1 size is only a starting value, because LoadImage replaces it with the decoded
        // image's size.
        m_Tex = new Texture2D(1, 1);

        m_Tex.LoadImage(ReadPNG(path));
    }

    byte[] ReadPNG(string path)
    {
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        fs.Seek(0, SeekOrigin.Begin);
        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, (int)fs.Length);
        fs.Close();
        fs.Dispose();
        fs = null;
        return bytes;
    }

    IEnumerator LoadBundle(byte[] decryptedData)
    {
        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
        yield return acr;
        AssetBundle bundle = acr.assetBundle;
        Instantiate(bundle.mainAsset);
    }

    byte[] Decryption(byte[] data)
    {
        byte[] decBytes = new byte[data.Length];
        int i;
        for (i = 0; i < data.Length; i++)
        {
            decBytes[i] = data[i];
        }

        string decodekey = "XOR_KEY_PLACEHOLDER";

        packXor(decBytes, decBytes.Length, decodekey);
        return decBytes;
    }

    static void packXor(byte[] _data, int _len, string _pstr)
    {
        int l = _len;
        int j = 0;
        for (int i = 0; i < l; i++)
        {
            // The key index wraps, so byte i is XORed with key character i modulo the key length,
            // and applying the routine twice restores the data.
            if (j >= _pstr.Length)
            {
                j = 0;
            }
            _data[i] ^= (byte)_pstr[j++];
        }
        return;
    }
}
