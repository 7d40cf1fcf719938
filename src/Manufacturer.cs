/*
 * XML-mapped manufacturer record with an id attribute, a name element and an icon string.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable, XmlType("manufacturer")]
public class Manufacturer {

	[XmlAttribute("id")]
    public string id = "0";

	[XmlElement("name")]
    public string displayName = "DefaultName";

    public string icon = "0";
}
