/*
 * Turns the table files into typed row objects for cars, upgrades, races and time trials. Each
 * Load method gets the Row elements from LoadRows and fills one new object per element from its
 * attributes. Numbers and times are parsed with the invariant culture, so the device's language
 * does not change them. A resource that cannot be found, or a column that is missing or malformed,
 * throws instead of giving a default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads the game's tables from Resources/XML/&lt;name&gt;: one Row element per table row, one
/// attribute per column. Lists are comma-separated. Every call reads the file again and returns
/// new rows.
/// </summary>
public static class XMLReader
{
    public static List<CarsXMLColumns> LoadCarData(string xmlName)
    {
        List<CarsXMLColumns> rows = new List<CarsXMLColumns>();

        foreach (XmlElement row in LoadRows(xmlName))
        {
            CarsXMLColumns columns = new CarsXMLColumns();
            columns.CarName = row.GetAttribute("CarName");
            // Enum.Parse matches the exact member name, case included, and also takes a plain
            // number; an unknown name throws ArgumentException.
            columns.Type = (CarTypes)Enum.Parse(typeof(CarTypes), row.GetAttribute("Type"));
            columns.Tier = ReadInt(row, "Tier");
            columns.NrOfParts = ReadInt(row, "NrOfParts");
            columns.CarPrice = ReadInt(row, "CarPrice");
            // Accepts "True" or "false" in any case; "1" or an empty attribute throws
            // FormatException.
            columns.manual = bool.Parse(row.GetAttribute("manual"));
            rows.Add(columns);
        }

        return rows;
    }

    public static List<CarsUpgradesXML> LoadUpgradeXML(string xmlName)
    {
        List<CarsUpgradesXML> rows = new List<CarsUpgradesXML>();

        foreach (XmlElement row in LoadRows(xmlName))
        {
            CarsUpgradesXML columns = new CarsUpgradesXML();
            columns.tier = ReadInt(row, "tier");
            columns.type = (UpgradeType)Enum.Parse(typeof(UpgradeType), row.GetAttribute("type"));

            // Each column is sized by its own item count, so the prices and times lists of a row
            // may differ in length.
            string[] prices = ReadList(row, "upgradePrices");
            columns.upgradePrices = new int[prices.Length];
            for (int i = 0; i < prices.Length; i++)
            {
                columns.upgradePrices[i] = int.Parse(prices[i], CultureInfo.InvariantCulture);
            }

            string[] times = ReadList(row, "upgradeTimes");
            columns.upgradeTimes = new TimeSpan[times.Length];
            for (int i = 0; i < times.Length; i++)
            {
                // A value such as "01:30:00" is ninety minutes, while a bare "2" parses as two
                // days.
                columns.upgradeTimes[i] = TimeSpan.Parse(times[i], CultureInfo.InvariantCulture);
            }

            rows.Add(columns);
        }

        return rows;
    }

    public static List<RaceXMLColumns> LoadRaceData(string xmlName)
    {
        List<RaceXMLColumns> rows = new List<RaceXMLColumns>();

        foreach (XmlElement row in LoadRows(xmlName))
        {
            RaceXMLColumns columns = new RaceXMLColumns();
            columns.Tier = ReadInt(row, "Tier");
            columns.RaceNumber = ReadInt(row, "RaceNumber");
            columns.WinPrize = ReadInt(row, "WinPrize");
            columns.NrOfUpgrades = ReadInt(row, "NrOfUpgrades");
            // Items are not trimmed, and an empty attribute gives a list with one empty string.
            columns.BotType = new List<string>(ReadList(row, "BotType"));
            columns.Distance = ReadInt(row, "Distance");
            rows.Add(columns);
        }

        return rows;
    }

    public static List<TimeTrialXML> LoadTimeTrialData(string xmlName)
    {
        List<TimeTrialXML> rows = new List<TimeTrialXML>();

        foreach (XmlElement row in LoadRows(xmlName))
        {
            TimeTrialXML columns = new TimeTrialXML();
            columns.tier = ReadInt(row, "tier");
            columns.raceNumber = ReadInt(row, "raceNumber");
            // With a comma-decimal locale "12.5" would misparse; the invariant culture always
            // reads 12.5 seconds.
            columns.time = float.Parse(row.GetAttribute("time"), CultureInfo.InvariantCulture);
            columns.winPrize = ReadInt(row, "winPrize");
            columns.distance = ReadInt(row, "distance");
            rows.Add(columns);
        }

        return rows;
    }

    static XmlNodeList LoadRows(string xmlName)
    {
        TextAsset textFile = Resources.Load<TextAsset>("XML/" + xmlName);
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, the parser fetches no external DTD or entity.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(textFile.text);
        // Finds Row elements at any depth below the root, in document order.
        return xmlDoc.DocumentElement.GetElementsByTagName("Row");
    }

    static int ReadInt(XmlElement row, string column)
    {
        // GetAttribute returns an empty string for a missing column, which int.Parse rejects
        // rather than reading 0.
        return int.Parse(row.GetAttribute(column), CultureInfo.InvariantCulture);
    }

    static string[] ReadList(XmlElement row, string column)
    {
        return row.GetAttribute(column).Split(',');
    }
}
