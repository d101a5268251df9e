/*
 * Serves translated strings from a static dictionary filled from the Localization resource XML for
 * the current language code, EN unless set. The dictionary loads lazily on first read and rebuilds
 * when the language changes, and GetText looks keys up in it. SaveLanguage stores the language as
 * a number in ProtectedPrefs when the component is destroyed or the app pauses.
 */
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

public class Localization : MonoBehaviour 
{
    static IDictionary<string, string> _content = new Dictionary<string, string>();
    static string _language = "EN";

    static string Language
    {
        set
        {
            // Setting the same code again skips the reload.
            if(_language != value)
            {
                _language = value;
                CreateContent();
            }
        }
        get { return _language; }
    }

    public static string GetText(string key)
    {
        string result = string.Empty;
        // A missing key leaves result null, so missing and empty entries both return a marker; for
        // example GetText("Pick") without an entry gives "Pick[EN] No text defined".
        Content.TryGetValue(key, out result);
        if (string.IsNullOrEmpty(result))
        {
            return key + "[" + Language + "] No text defined";
        }
        
        return result;
    }

    public static string GetLanguage()
    {
        return Language;
    }

    public static void SetLanguage(string language)
    {
        Language = language;
    }

    static IDictionary<string, string> Content
    {
        get
        {
            // An empty dictionary counts as unloaded and triggers a rebuild.
            if (_content == null || _content.Count == 0)
            {
                CreateContent();
            }

            return _content;
        }
    }
    static IDictionary<string, string> GetContent()
    {
        if (_content == null || _content.Count == 0)
        {
            CreateContent();
        }

        return _content;
    }

    /// <summary>
    /// Each Value element gives one key from its name attribute and takes the text of its first
    /// child named exactly like the current code; a Value with no such child adds nothing, so
    /// GetText reports it missing.
    /// </summary>
    static void AddContent(XmlNode xNode)
    {
        foreach (XmlNode node in xNode.ChildNodes)
        {
            if (node.LocalName == "Value")
            {
                string key = node.Attributes.GetNamedItem("name").Value;
                string result = string.Empty;
                foreach (XmlNode child in node)
                {
                    if (child.LocalName == _language)
                    {
                        result = child.InnerText;
                        // A repeated key keeps no translation; its entry becomes a warning text
                        // instead.
                        if (_content.ContainsKey(key))
                        {
                            _content.Remove(key);
                            _content.Add(key, key + " has been found multiple times in the XML allowed only once!");
                        }
                        else
                        {
                            _content.Add(key, !string.IsNullOrEmpty(result) ? result : "No text for " + key + " found");
                        }
                        break;
                    }
                }
            }
        }
    }
       
    static void CreateContent()
    {
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(Resources.Load("Localization").ToString());
        
        if (xml == null)
        {
            print("Couldnt load Xml");
            return;
        }
        if (_content != null)
        {
            _content.Clear();
        }
        // Item(1) is the second top-level node, the root element when the file begins with an XML
        // declaration; its first child holds the Value elements.
        XmlNode root = xml.ChildNodes.Item(1);
        XmlNode strings = root.ChildNodes.Item(0);
        
        AddContent(strings);
    }
    
    public static void SaveLanguage()
    {
        // Codes are stored as 0–8. Unknown codes are stored as 0, the same as EN.
        switch (_language)
        {
            case "EN": { ProtectedPrefs.SetInt("Language", 0); break; }//english
            case "DE": { ProtectedPrefs.SetInt("Language", 1); break; }//germany
            case "CN": { ProtectedPrefs.SetInt("Language", 2); break; }//china
            case "PT": { ProtectedPrefs.SetInt("Language", 3); break; }//portugese (Brasil)
            case "FR": { ProtectedPrefs.SetInt("Language", 4); break; }//France
            case "UA": { ProtectedPrefs.SetInt("Language", 5); break; }//ukr
            case "RU": { ProtectedPrefs.SetInt("Language", 6); break; }//rus
            case "SP": { ProtectedPrefs.SetInt("Language", 7); break; }//spanish
            case "TR": { ProtectedPrefs.SetInt("Language", 8); break; }//turkish
            default: { ProtectedPrefs.SetInt("Language", 0); break; }//english
        }



    }


    void OnDestroy()
    {
        SaveLanguage();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the app goes into the background, not when it resumes.
        if (pauseStatus)
        {
            SaveLanguage();
        }
    }
}
