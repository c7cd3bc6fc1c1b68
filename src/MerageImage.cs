/*
 * Builds a share image by stamping digit textures onto a base picture from Resources. It saves the
 * result as share.png under Application.persistentDataPath and returns that path, or an empty
 * string if the base picture is missing. merageRank writes a rank in large digits and a kill count
 * in small ones onto share2; merageScore does the same for a score and a percentage onto share.
 * Each digit texture is loaded by its value and composited by draw. Both methods write the same
 * file, so each call replaces the previous image.
 */
using UnityEngine;
using LitJson;
using System.Text;
using System.IO;

public class MerageImage : Singleton<MerageImage>
{
    public string merageRank(int nRank, int nKill)
    {
        Texture2D basepic = Resources.Load<Texture2D>("Image/share2");
        if (basepic == null)
        {
            Debugger.Log("Null");
            return string.Empty;
        }
        else
        {
            Debugger.Log("OK");
        }
        //排名的x 和 y
        int nWidth = 375;
        int nHeigth = 870;
        //组装排名数据
        int nCountRank = nRank.ToString().Length;
        int nStartRank = 0;
        int nIntervalRank = 52;
        if (nCountRank % 2 == 0)
        {
            nStartRank = nWidth - (nCountRank / 2) * nIntervalRank + nIntervalRank / 4;
        }
        else
        {
            nStartRank = nWidth - nIntervalRank / 4 - (nCountRank / 2) * nIntervalRank;
        }
        for (int i = 0; i < nCountRank; ++i)
        {
            // Takes digits from the most significant end: for 123, base 100 gives 1 leaving 23,
            // base 10 gives 2 leaving 3, and base 1 gives 3.
            int nBase = (int)Mathf.Pow(10.0f, nCountRank - i - 1);
            int nNumber = nRank / nBase;
            string sImgPath = new StringBuilder("Image/num1/").Append(nNumber).ToString();
            nRank %= nBase;
            Debugger.Log("telnorel : num img path is " + sImgPath);
            Texture2D texNum = Resources.Load<Texture2D>(sImgPath);
            // The position is the digit's bottom-left corner, in background pixels.
            draw(basepic, texNum, new Vector2(nStartRank + i * nIntervalRank, nHeigth));
        }
        //组装数据
        nWidth = 490;
        nHeigth = 795;
        nCountRank = nKill.ToString().Length;
        // Kill digits use a narrower 28-pixel step centred on x 490, so a single digit such as 7
        // starts at 490 - 7 = 483.
        nIntervalRank = 28;
        if (nCountRank % 2 == 0)
        {
            nStartRank = nWidth - (nCountRank / 2) * nIntervalRank + nIntervalRank / 4;
        }
        else
        {
            nStartRank = nWidth - nIntervalRank / 4 - (nCountRank / 2) * nIntervalRank;
        }
        for (int i = 0; i < nCountRank; ++i)
        {
            int nBase = (int)Mathf.Pow(10.0f, nCountRank - i - 1);
            int nNumber = nKill / nBase;
            string sImgPath = new StringBuilder("Image/num2/").Append(nNumber).ToString();
            nKill %= nBase;
            Debugger.Log("telnorel : num img path is " + sImgPath);
            Texture2D texNum = Resources.Load<Texture2D>(sImgPath);
            draw(basepic, texNum, new Vector2(nStartRank + i * nIntervalRank, nHeigth));
        }
        byte[] bytes = basepic.EncodeToPNG();
        string path = new StringBuilder(Application.persistentDataPath).Append("/").Append("share.png").ToString();
        // FileMode.Create truncates any existing share.png before the new bytes are written.
        FileStream fileStream = File.Open(path, FileMode.Create);
        if(Debugger.ifLog)
        {
            Debugger.Log("图片路径 : " + Application.persistentDataPath);
        }
        BinaryWriter binaryWriter = new BinaryWriter(fileStream);
        binaryWriter.Write(bytes);
        fileStream.Close();
        // Unloading the base picture after drawing makes the next Resources.Load read it again,
        // rather than return the texture with these digits already on it.
        Resources.UnloadAsset(basepic);
        return path;
    }

    public string merageScore(int score, int percent)
    {
        Texture2D basepic = Resources.Load<Texture2D>("Image/share");
        if (basepic == null)
        {
            Debugger.Log("Null");
            return string.Empty;
        }
        else
        {
            Debugger.Log("OK");
        }
        // Same layout as merageRank but on share: the large score digits sit at height 860, and
        // the small percentage digits are centred at x 375, height 775.
        int nWidth = 375;
        int nHeigth = 860;
        //组装数据
        int nCountRank = score.ToString().Length;
        int nStartRank = 0;
        int nIntervalRank = 52;
        if(nCountRank % 2 == 0)
        {
            nStartRank = nWidth - (nCountRank / 2) * nIntervalRank + nIntervalRank / 4;
        }
        else
        {
            nStartRank = nWidth - nIntervalRank / 4 - (nCountRank / 2) * nIntervalRank;
        }
        for (int i = 0; i < nCountRank; ++i)
        {
            int nBase = (int)Mathf.Pow(10.0f, nCountRank - i - 1);
            int nNumber = score / nBase;
            string sImgPath = new StringBuilder("Image/num1/").Append(nNumber).ToString();
            score %= nBase;
            Debugger.Log("telnorel : num img path is " + sImgPath);
            Texture2D texNum = Resources.Load<Texture2D>(sImgPath);
            draw(basepic, texNum, new Vector2(nStartRank + i * nIntervalRank, nHeigth));
        }
        //组装数据
        nWidth = 375;
        nHeigth = 775;
        nCountRank = percent.ToString().Length;
        nIntervalRank = 28;
        if (nCountRank % 2 == 0)
        {
            nStartRank = nWidth - (nCountRank / 2) * nIntervalRank + nIntervalRank / 4;
        }
        else
        {
            nStartRank = nWidth - nIntervalRank / 4 - (nCountRank / 2) * nIntervalRank;
        }
        for (int i = 0; i < nCountRank; ++i)
        {
            int nBase = (int)Mathf.Pow(10.0f, nCountRank - i - 1);
            int nNumber = percent / nBase;
            string sImgPath = new StringBuilder("Image/num2/").Append(nNumber).ToString();
            percent %= nBase;
            Debugger.Log("telnorel : num img path is " + sImgPath);
            Texture2D texNum = Resources.Load<Texture2D>(sImgPath);
            draw(basepic, texNum, new Vector2(nStartRank + i * nIntervalRank, nHeigth));
        }
        byte[] bytes = basepic.EncodeToPNG();
        string path = new StringBuilder(Application.persistentDataPath).Append("/").Append("share.png").ToString();
        FileStream fileStream = File.Open(path, FileMode.Create);
        BinaryWriter binaryWriter = new BinaryWriter(fileStream);
        binaryWriter.Write(bytes);
        fileStream.Close();
        Resources.UnloadAsset(basepic);
        return path;
    }

    /// <summary>
    /// Texture pixel arrays run row by row from the bottom, so digit row i maps to background row
    /// py + i; both textures must be readable for GetPixels32.
    /// </summary>
    private void draw(Texture2D background, Texture2D tex, Vector2 pos)
    {
        int px = (int)pos.x;
        int py = (int)pos.y;
        if (tex == null)
        {
            Debugger.Log("telnorel : tex is null");
            return;
        }
        Color32[] texColor = tex.GetPixels32(0);
        Color32[] bgColor = background.GetPixels32(0);
        for (int i = 0; i < tex.height; i++)
        {
            for (int j = 0; j < tex.width; j++)
            {
                // Only fully transparent pixels take the background colour; a pixel with any alpha
                // replaces the background outright, with no blending.
                if (texColor[i * tex.width + j].a == 0)
                {
                    texColor[i * tex.width + j] = bgColor[(py + i) * background.width + px + j];
                }
            }
        }
        background.SetPixels32(px, py, tex.width, tex.height, texColor);
        // Unloads each digit after use, so a repeated digit is loaded again from Resources.
        Resources.UnloadAsset(tex);
    }
}
