using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level data as XmlSerializer reads it from Resources/Levels.xml.
/// </summary>
public class LevelClasses {
	public class TWave {
		public int Count;
		public float Power;
		public float Period;
	}

	public class TFan {
		public int CountProps;
		public float SizeProp;
		public Vector3 StartPos, EndPos;
	}

	public class TLevel {
		public List<TWave> Waves;
		public List<TFan> Fans;
		public int MaxDamage;
		// Passing this wave opens the next level.
		public int OpenWave;
	}
}
