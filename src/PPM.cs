namespace PPM {
	using System;
	using System.Drawing;

	//Struktur zum Speichern eines Objekts
	public struct sbobject
	{
		/// <summary>
		/// Counts are separate fields; nothing here keeps them equal to the array lengths.
		/// </summary>
		public int
		number_of_vertices,
		number_of_polygons;
		/// <summary>
		/// Arrays are references, so copying this struct shares its polygons and vertices with the
		/// copy.
		/// </summary>
		public sbpolygon[]
		polygon;
		public sbvertex[]
		vertex;
	}

	//Struktur zum Speichern eines Polygons
	public struct sbpolygon
	{
		/// <summary>
		/// Entries in vertex index into the owning object's vertex array.
		/// </summary>
		public int number_of_vertices;
		//Farbe
		public Color color;
		//Index der Ecken (Verweis auf sbvertex)
		public int[] vertex;
		//Zusätzliche Felder füe spezielle Algorithmen
		public int gezeichnet;
		public int sichtbar;
	}

	//Struktur zum Speichern einer Ecke
	public struct sbvertex
	{
		//Koordinaten des dreidimensionalen Objekts
		public int LocalX, LocalY, LocalZ, LocalT;
		//Koordinaten der dreidimensinalen Welt
		public int WorldX, WorldY, WorldZ, WorldT;
	}
}
