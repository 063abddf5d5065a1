/*
 * Builds random names by joining an adjective, a middle part and a last part drawn from an XML
 * file in StreamingAssets. The file is read and parsed again on each call, and all parts are
 * collected before any name is assembled.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class RandomName : MonoBehaviour
{
    /// <summary>
    /// Composed once when the class is first used; ReadAndLoadXML loads from this path.
    /// </summary>
    public static string loadUrl = Application.streamingAssetsPath + "/NameBase.xml"; //读取文件
    
    //把定义的XML文件读出来
    public static XmlDocument ReadAndLoadXML()
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(loadUrl);

        return doc;
    }

    private void Start()
    {
    }

     /*获取随机姓名，重组姓氏与高频名字*/
    public static List<string> GetRandomName(int count)
    {
        List<string> randomName = new List<string>();
        List<string> firstName = new List<string>();
        List<string> midName = new List<string>();
        List<string> lastName = new List<string>();

        XmlDocument doc = ReadAndLoadXML();

        XmlNode root = doc.SelectSingleNode("Name");

        // Each child of the Name root is tested against all three type values, and its items go to
        // whichever list matches.
        foreach (XmlNode node in root)
        {
            XmlElement ele = (XmlElement)node;

            if (ele.GetAttribute("type").ToString() == "Adjective")
            {
                foreach (XmlElement item in ele)
                {
                    firstName.Add(item.GetAttribute("content").ToString());
                }
            }

            if (ele.GetAttribute("type").ToString() == "MidName")
            {
                foreach (XmlElement item in ele)
                {
                    midName.Add(item.GetAttribute("content").ToString());
                }
            }

            if (ele.GetAttribute("type").ToString() == "LastName")
            {
                foreach (XmlElement item in ele)
                {
                    lastName.Add(item.GetAttribute("content").ToString());
                }
            }
        }

        // A count of zero or less returns an empty list.
        for (int i = 0; i < count; i++)
        {
            // The parts are drawn independently, so duplicate names can occur; if any part list is
            // empty, its index throws.
            string newName = firstName[Random.Range(0, firstName.Count)] + midName[Random.Range(0, midName.Count)] + lastName[Random.Range(0, lastName.Count)];
            randomName.Add(newName);
        }
        return randomName;
    }
    
    
}
