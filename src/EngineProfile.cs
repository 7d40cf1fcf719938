/*
 * Describes an engine as a per-gear table of speed bands, serialized to XML with the upgrade level
 * and each gear number as attributes. Each GearData holds six speed marks and an RPM range. Its
 * RPM properties map a speed mark's position between minSpeed and maxSpeed onto minRPM..maxRPM.
 * GetGearData flattens the table into one six-value row per gear, in GetArray's order.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class EngineProfile  {
	[XmlAttribute("upgradeLevel")]
    public int upgradeLevel = 0;
    [XmlArrayItem("gear")]
    public GearData[] gearData = new GearData[]
    {
        new GearData(0, 0.0f, 29.0f),
        new GearData(1, 0.0f, 29.0f),
        new GearData(2, 0.0f, 45.0f),
        new GearData(3, 0.0f, 68.0f),
        new GearData(4, 0.0f, 93.0f),
        new GearData(5, 0.0f, 120.0f)
    };

    public int GearCount {
        get { return gearData.Length; }
    }

    public EngineProfile() {
    }

    /// <summary>
    /// Builds one row per gear, where row i comes from gearData[i].GetArray().
    /// </summary>
    public float[][] GetGearData() {
        float[][] rows = new float[gearData.Length][];
        for (int i = 0; i < rows.Length; i++) {
            rows[i] = gearData[i].GetArray();
        }
        return rows;
    }

    public override string ToString() {
        return string.Format("[EngineProfile: gearData={0}]", gearData.ToPrintableString());
    }

    [Serializable]
    public class GearData {

		[XmlAttribute("num")]
        public int gear = 0;

        public float minSpeed = 0.0f;
        public float earlySpeed = 0.0f;
        public float goodSpeed = 0.0f;
        public float perfectSpeed = 0.0f;
        public float overSpeed = 0.0f;
        public float maxSpeed = 0.0f;

        public float minRPM = 0.0f;
        public float maxRPM = 0.0f;

        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances when it reads gear
        /// elements.
        /// </summary>
        public GearData()
        {
        }

        public GearData(int gear, float minSpeed, float maxSpeed){
            this.gear = gear;
            this.minSpeed = minSpeed;
            this.maxSpeed = maxSpeed;
        }

        public GearData(GearData gearData) {
            this.gear = gearData.gear;
            this.minSpeed = gearData.minSpeed;
            this.earlySpeed = gearData.earlySpeed;
            this.goodSpeed = gearData.goodSpeed;
            this.perfectSpeed = gearData.perfectSpeed;
            this.overSpeed = gearData.overSpeed;
            this.maxSpeed = gearData.maxSpeed;
            this.minRPM = gearData.minRPM;
            this.maxRPM = gearData.maxRPM;
        }

        /// <summary>
        /// Mathf.InverseLerp clamps to 0..1, so a speed outside minSpeed..maxSpeed gives minRPM or
        /// maxRPM, and the int cast truncates. Example: min 0, max 29, earlySpeed 14.5 and RPM
        /// 1000..7000 give 0.5, which maps to 4000.
        /// </summary>
        public int EarlyRPM {
            get { return (int)Mathf.Lerp(minRPM, maxRPM, Mathf.InverseLerp(minSpeed, maxSpeed, earlySpeed)); }
        }

        public int GoodRPM {
            get { return (int)Mathf.Lerp(minRPM, maxRPM, Mathf.InverseLerp(minSpeed, maxSpeed, goodSpeed)); }
        }

        public int PerfectRPM {
            get { return (int)Mathf.Lerp(minRPM, maxRPM, Mathf.InverseLerp(minSpeed, maxSpeed, perfectSpeed)); }
        }

        public int OverRPM {
            get { return (int)Mathf.Lerp(minRPM, maxRPM, Mathf.InverseLerp(minSpeed, maxSpeed, overSpeed)); }
        }

        /// <summary>
        /// Returns six speeds in fixed order: min, early, good, perfect, over, max. The RPM limits
        /// are not included.
        /// </summary>
        public float[] GetArray() {
            return new float[] {
            this.minSpeed,
            this.earlySpeed,
            this.goodSpeed,
            this.perfectSpeed,
            this.overSpeed,
            this.maxSpeed};
        }

        public override string ToString() {
            return string.Format("[GearData: gear={0}, minSpeed={1}, earlySpeed={2}, goodSpeed={3}, perfectSpeed={4}, overSpeed={5}, maxSpeed={6}, minRPM={7}, maxRPM={8}]", gear, minSpeed, earlySpeed, goodSpeed, perfectSpeed, overSpeed, maxSpeed, minRPM, maxRPM);
        }
    }

}
