/*
 * Storage kinds, Heroes or Weapons; Heroes is the zero default.
 */
namespace DalleMex.Presentation{	public enum StorageType
	{
		Heroes,
		Weapons
	}
}
