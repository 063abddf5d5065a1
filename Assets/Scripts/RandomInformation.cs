/*
 * Generates random identity data for a prisoner and writes it into that prisoner's UI fields.
 * Names and charges come from XML text assets that are loaded through Resources and parsed again
 * on every request, while photos come from a serialized sprite array. SetPrisonerInformation is
 * the entry point: it registers the prisoner with a PrisonerIDCard found in the scene, sets the
 * name, and then sets a charge.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class RandomInformation : MonoBehaviour
{
    private static RandomInformation instance;

    [SerializeField, Tooltip("囚犯的照片库")] private Sprite[] _photosBase;
    
    private static string _chargePath = "PrisonerInfo/Charge_Base";
    private static string _namePath = "PrisonerInfo/Name_Base";

    private PrisonerIDCard _prisonerIdCard;

    /// <summary>
    /// Searches the scene only when no instance is cached yet, for example when this is called
    /// before Awake has run.
    /// </summary>
    public static RandomInformation GetInstance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<RandomInformation>();
        }
        return instance;
    }
    
    /*加载资源*/
    public static XmlDocument ReadAndLoadXML(string path)
    {
        // Treats the loaded asset as text; if nothing exists at the path, Load returns null and
        // this line throws.
        string str = Resources.Load(path).ToString();
        XmlDocument doc = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the XML are not fetched.
        doc.XmlResolver = null;
        doc.LoadXml(str);

        return doc;
    }
    
    private void Awake()
    {
        instance = this;
    }

    /*获取随机姓名，重组姓氏与高频名字*/
    private string GetRandomName()
    {
        List<string> randomName = new List<string>();

        XmlDocument doc = ReadAndLoadXML(_namePath);

        XmlNode root = doc.SelectSingleNode("Name");

        // Every child of the Name root must be an element, or the cast throws; only children whose
        // type attribute is LastName contribute their items' content values.
        foreach (XmlNode node in root)
        {
            XmlElement ele = (XmlElement) node;

            if (ele.GetAttribute("type").ToString() == "LastName")
            {
                foreach (XmlElement item in ele)
                {
                    randomName.Add(item.GetAttribute("content").ToString());
                }
            }
        }

        // An empty surname list makes Range(0, 0) return 0, and the index then throws.
        string firstName = randomName[Random.Range(0, randomName.Count)];
        string fullName = string.Empty;
        /*抽符合角色名的姓氏后，根据姓氏选择名字长度*/
        if (firstName == "王")
        {
            // For these four surnames there is about a 1% chance of returning a fixed full name
            // instead; the float Range includes both ends.
            float randomValue = Random.Range(0f, 1f);
            if (randomValue <= 0.01f)
            {
                
                fullName = "赵一鸣";
                return fullName;
            }
        }
        else if (firstName == "陈")
        {
            float randomValue = Random.Range(0f, 1f);
            if (randomValue <= 0.01f)
            {
                fullName = "钱多多";
                return fullName;
            }
        }
        else if (firstName == "温")
        {
            float randomValue = Random.Range(0f, 1f);
            if (randomValue <= 0.01f)
            {
                fullName = "孙立言";
                return fullName;
            }
        }
        else if (firstName == "芮")
        {
            float randomValue = Random.Range(0f, 1f);
            if (randomValue <= 0.01f)
            {
                fullName = "周子默";
                return fullName;
            }
        }

        // Integer Range excludes its upper bound, so 0 or 1 comes back and X or XX is appended
        // with equal chance.
        fullName = firstName + ((Random.Range(0, 2) == 0) ? ("X") : ("XX"));
        return fullName;
    }
    
    /*获取随机罪名*/
    private string GetRandomCharge()
    {
        List<string> randomCharge = new List<string>();

        XmlDocument doc = ReadAndLoadXML(_chargePath);

        XmlNode root = doc.SelectSingleNode("Charge");

        foreach (XmlNode node in root)
        {
            XmlElement ele = (XmlElement)node;

            if (ele.GetAttribute("type").ToString() == "ChargeName")
            {
                foreach (XmlElement item in ele)
                {
                    randomCharge.Add(item.GetAttribute("content").ToString());
                }
            }
        }

        return randomCharge[Random.Range(0, randomCharge.Count)];
    }

    public void SetPrisonerInformation(Prisoner pri)
    {
        // The card component is found once and cached; in a scene without one, the next line
        // throws.
        if (!_prisonerIdCard)
        {
            _prisonerIdCard = FindObjectOfType<PrisonerIDCard>();
        }
        _prisonerIdCard.AddNewCard(pri);
        // True means a fixed name has already set its own charge; otherwise, including when there
        // is no name text, a random charge is drawn.
        if (!SetPrisonerName(pri))
        {
            SetPrisonerCharge(pri);
        }

        SetPrisonerPhoto(pri);
    }
    
    private bool SetPrisonerName(Prisoner pri)
    {
        if (pri.prisonerNameText != null)
        {
            pri.prisonerName = GetRandomName();
            pri.prisonerNameText.text = pri.prisonerName;

            if (pri.prisonerName == "赵一鸣")
            {
                SetPrisonerCharge(pri, "游戏设计罪");
                return true;
            }
            else if (pri.prisonerName == "钱多多")
            {
                SetPrisonerCharge(pri, "游戏开发罪");
                return true;
            }
            else if (pri.prisonerName == "孙立言")
            {
                SetPrisonerCharge(pri, "美术设计罪");
                return true;
            }
            else if (pri.prisonerName == "周子默")
            {
                SetPrisonerCharge(pri, "游戏组织罪");
                return true;
            }
        }
        return false;
    }
    
    private bool SetPrisonerCharge(Prisoner pri)
    {
        string charge = GetRandomCharge();
        return SetPrisonerCharge(pri, charge);
    }
    /// <summary>
    /// Writes only when the charge text exists, and returns false in every case.
    /// </summary>
    private bool SetPrisonerCharge(Prisoner pri, string charge)
    {
        if (pri.prisonerChargeNameText != null)
        {
            pri.prisonerChargeName = charge;
            pri.prisonerChargeNameText.text = pri.prisonerChargeName;
        }

        return false;
    }

    private bool SetPrisonerPhoto(Prisoner pri)
    {
        if (pri.prisonerPhoto!=null)
        {
            // An empty sprite array makes this index throw.
            pri.prisonerPhoto.sprite = _photosBase[Random.Range(0, _photosBase.Length)]; 
        }

        return false;
    }
}
