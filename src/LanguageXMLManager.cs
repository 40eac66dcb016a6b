/*
 * Parses a localization table from Resources/XML into SavedItems, one XMLColumns for each child of
 * the document's first node. Each row starts with an empty string for every SuportedLanguages
 * name. An attribute whose name contains StringID sets the id; otherwise the first language name
 * contained in the attribute name takes the value. Each Load replaces SavedItems, so lookups see
 * only the file loaded last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Xml;

public class LanguageXMLManager
{
    public static List<XMLColumns> SavedItems = new List<XMLColumns>();

    public static void Load(string xmlName)
    {
        // If no asset exists at that path, textFile is null and the LoadXml call below throws.
        TextAsset textFile = Resources.Load<TextAsset>("XML/" + xmlName);
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver keeps the parser from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;

        SavedItems = new List<XMLColumns>();

        xmlDoc.LoadXml(textFile.text);
        XmlNode docNode = xmlDoc.FirstChild;

        string[] suportedLanguages = Enum.GetNames(typeof(SuportedLanguages));

        for (int i = 0; i < docNode.ChildNodes.Count; i++)
        {
            XmlAttributeCollection attributes = docNode.ChildNodes[i].Attributes;
            // A comment or other non-element node among the rows has no attributes and is no row.
            if (attributes == null)
            {
                continue;
            }

            XMLColumns columns = new XMLColumns();

            for (int k = 0; k < suportedLanguages.Length; k++)
            {
                // Filling in enum-name order makes languageInfo[k] line up with
                // suportedLanguages[k], which the indexed write below relies on.
                columns.languageInfo.Add(new LanguageInfo((SuportedLanguages)Enum.Parse(typeof(SuportedLanguages), suportedLanguages[k]), string.Empty));
            }

            for (int j = 0; j < attributes.Count; j++)
            {
                if (attributes[j].LocalName.Contains("StringID"))
                {
                    columns.stringID = attributes[j].Value;
                    continue;
                }

                for (int k = 0; k < suportedLanguages.Length; k++)
                {
                    if (attributes[j].LocalName.Contains(suportedLanguages[k]))
                    {
                        columns.languageInfo[k].text = attributes[j].Value;
                        // Pushing k past the end stops the loop at the first matching language.
                        k = suportedLanguages.Length;
                        continue;
                    }
                }
            }

            CheckIfMissingSomeLanguage(columns);

            SavedItems.Add(columns);
        }
    }


    static void CheckIfMissingSomeLanguage(XMLColumns col)
    {
        for (int i = 0; i < col.languageInfo.Count; i++)
        {
            if (col.languageInfo[i].text == string.Empty)
            {
            }
        }
    }
}
