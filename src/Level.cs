using System.Xml.Serialization;

//XMLSERIALIZATION LEVEL: una citta' di una zona
[XmlType("level")]
public class Level
{
	public string name;//nome della citta' in maiuscolo
	public string scene;//"<zona>_<indice livello>"
	public int secFor3stars;
	public Sublevel[] sublevels;
	/// <summary>
	/// XmlSerializer needs a public parameterless constructor; the same holds for Sublevel and
	/// Topic.
	/// </summary>
	public Level() {}
}

//XMLSERIALIZATION SUBLEVEL
[XmlType("sublevel")]
public class Sublevel
{
	public Vehicle[] vehicles;
	public Bonus[] bonuses;
	public PowerUp[] powerUps;
	public PowerDown[] powerDowns;
	public ThrowableItem[] items;
	public bool vehiclesSpawnObjects;
	public float enemyShotsVel;
	public float enemyShotsFreq;
	public int untilDamage;//media delle percentuali di distruzione delle aree da cui parte il sublevel successivo (ultimo: 100)
	public Sublevel() {}
}

//XMLSERIALIZATION TOPIC: il testo di una chiave
[XmlType("topic")]
public class Topic
{
	/// <summary>
	/// key is read as an XML attribute, while text is a child element.
	/// </summary>
	[XmlAttribute]
	public string key;
	public string text;
	public Topic() {}
}
