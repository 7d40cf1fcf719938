/*
 * Gearbox upgrade that adds per-gear RPM thresholds to the base Upgrade data, stored as gear
 * elements whose values are XML attributes. The constructor installs a six-gear default table.
 * GetThresholds flattens it into one four-value row per gear.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class GearboxUpgrade : Upgrade
{
    [XmlArrayItem("gear")]
    public Threshold[] gearThresholds = new Threshold[0];

    public GearboxUpgrade() : base()
    {
        gearThresholds = new Threshold[]
            {
                new Threshold(0,4500,5000,5500,6000),
                new Threshold(1,4700,5200,5700,5900),
                new Threshold(2,4900,5400,5600,5800),
                new Threshold(3,5100,5600,5800,6000),
                new Threshold(4,5700,6200,6400,6600),
                new Threshold(5,5900,6400,6600,7000),
            };
    }

    /// <summary>
    /// Row i holds gearThresholds[i] as min, good, perfect, maxPerfect. For the defaults, row 0 is
    /// {4500, 5000, 5500, 6000}.
    /// </summary>
    public int[][] GetThresholds() {
        int[][] values = new int[gearThresholds.Length][];
        for (int i = 0; i < values.Length; i++) {
            values[i] = gearThresholds[i].GetArray();
        }

        return values;
    }

    [Serializable]
    public class Threshold
    {
        [XmlAttribute("num")]
        public int gear = 0;
        [XmlAttribute("min")]
        public int minRPM = 0;
        [XmlAttribute("good")]
        public int goodRPM = 0;
        [XmlAttribute("perfect")]
        public int perfectRPM = 0;
        [XmlAttribute("maxPerfect")]
        public int maxPerfectRPM = 0;

        public Threshold(int gear, int minRPM, int goodRPM, int perfectRPM, int maxPerfectRPM) {
            this.gear = gear;
            this.minRPM = minRPM;
            this.goodRPM = goodRPM;
            this.perfectRPM = perfectRPM;
            this.maxPerfectRPM = maxPerfectRPM;
        }

        /// <summary>
        /// Needed by XmlSerializer, which creates each Threshold before setting its attributes.
        /// </summary>
        public Threshold() {
        }

        public int[] GetArray() {
            return new int[] { this.minRPM, this.goodRPM, this.perfectRPM, this.maxPerfectRPM };
        }
    }

}
