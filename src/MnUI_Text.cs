/*
 * On Start, reads "TestText.txt" from the streaming assets folder and shows its lines in TextNode.
 * Small helpers append an integer line to a file, read a file into a list of lines, and delete a
 * file.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;


public class MnUI_Text : MonoBehaviour
{
    public UILabel TextNode;

    void fnCreateFile(string sPath, string sName, int nDate)
    {
        // Creates the file if it is absent and otherwise appends to it, writing nDate as one line.
        FileInfo t = new FileInfo(sPath + "//" + sName);
        StreamWriter sw;
        if (!t.Exists)
        {
            sw = t.CreateText();
        }
        else
        {
            sw = t.AppendText();
        }
        sw.WriteLine(nDate);
        sw.Close();
        sw.Dispose();
    }


    List<string> fnLoadFile(string sPath, string sName)
    {
        StreamReader sr = null;


        // File.OpenText throws when the file is missing. Nothing here catches that, so Start would
        // stop before setting the label.
        sr = File.OpenText(sPath + "//" + sName);
      


        string line;
        List<string> ReadList = new List<string>();
        while ((line = sr.ReadLine()) != null)
        {
            ReadList.Add(line);
        }

        sr.Close();
        sr.Dispose();

        return ReadList;
    }

    void fnDeleteFile(string sPath, string sName)
    {
        File.Delete(sPath + "\\" + sName);
    }




    // Use this for initialization
    void Start () {
        string s = string.Empty;
        List<string> nList = fnLoadFile(Application.streamingAssetsPath, "TestText.txt");
        for (int i = 0; i < nList.Count; i++)
        {
            // Lines are joined with no separator; for example, "ab" and "cd" become "abcd".
            s += nList[i];
        }
        TextNode.text = s;
    }
}
