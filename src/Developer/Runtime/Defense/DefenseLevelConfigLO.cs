/*
 * Loads per-level upgrade costs from a binary stream into a static table keyed by id. Parse reads
 * a record count and calls ParseData once per record. ParseData reads id and ExploreLevel, then
 * five cost lists in a fixed order. Each list is a count followed by that many RewardLo records,
 * and each record is read by RewardLo.ParseData. Get and Get() read the table afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using jsonDataLo;

namespace Defense
{
    public class DefenseLevelConfigLO
    {
        public static readonly String urlKey = "Defense_DefenseLevelConfigLO";
        public int id { get; private set; }
        public int ExploreLevel { get; private set; }
        /// <summary>
        /// Each of the five cost lists is null, not empty, when its stored count is zero or
        /// negative, so callers need a null check before they iterate.
        /// </summary>
        public List<RewardLo> BuildUpgradeCost { get; private set; }
        public List<RewardLo> WallUpgradeCost { get; private set; }
        public List<RewardLo> ArrowTowerUpgradeCost { get; private set; }
        public List<RewardLo> GunTowerUpgradeCost { get; private set; }
        public List<RewardLo> CannonTowerUpgradeCost { get; private set; }

        /// <summary>
        /// The stream order is id, ExploreLevel, then the Build, Wall, ArrowTower, GunTower and
        /// CannonTower cost lists. Reading them in any other order misaligns every later byte. How
        /// many bytes a RewardLo takes is set by RewardLo.ParseData.
        /// </summary>
        public static DefenseLevelConfigLO ParseData(BinaryReader br)
        {
            DefenseLevelConfigLO ret = new DefenseLevelConfigLO();
            ret.id = br.ReadInt32();
            ret.ExploreLevel = br.ReadInt32();
            List<RewardLo> BuildUpgradeCostTemp = null;
            // Example: a length of 0 skips the loop and leaves BuildUpgradeCost null. A length of
            // 3 reads three RewardLo records back to back before the next list's length prefix.
            int BuildUpgradeCostLength = br.ReadInt32();
            if (BuildUpgradeCostLength > 0)
            {
                BuildUpgradeCostTemp = new List<RewardLo>();
                for (int idx = 0; idx < BuildUpgradeCostLength; ++idx)
                {
                    BuildUpgradeCostTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.BuildUpgradeCost = BuildUpgradeCostTemp;
            List<RewardLo> WallUpgradeCostTemp = null;
            int WallUpgradeCostLength = br.ReadInt32();
            if (WallUpgradeCostLength > 0)
            {
                WallUpgradeCostTemp = new List<RewardLo>();
                for (int idx = 0; idx < WallUpgradeCostLength; ++idx)
                {
                    WallUpgradeCostTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.WallUpgradeCost = WallUpgradeCostTemp;
            List<RewardLo> ArrowTowerUpgradeCostTemp = null;
            int ArrowTowerUpgradeCostLength = br.ReadInt32();
            if (ArrowTowerUpgradeCostLength > 0)
            {
                ArrowTowerUpgradeCostTemp = new List<RewardLo>();
                for (int idx = 0; idx < ArrowTowerUpgradeCostLength; ++idx)
                {
                    ArrowTowerUpgradeCostTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.ArrowTowerUpgradeCost = ArrowTowerUpgradeCostTemp;
            List<RewardLo> GunTowerUpgradeCostTemp = null;
            int GunTowerUpgradeCostLength = br.ReadInt32();
            if (GunTowerUpgradeCostLength > 0)
            {
                GunTowerUpgradeCostTemp = new List<RewardLo>();
                for (int idx = 0; idx < GunTowerUpgradeCostLength; ++idx)
                {
                    GunTowerUpgradeCostTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.GunTowerUpgradeCost = GunTowerUpgradeCostTemp;
            List<RewardLo> CannonTowerUpgradeCostTemp = null;
            int CannonTowerUpgradeCostLength = br.ReadInt32();
            if (CannonTowerUpgradeCostLength > 0)
            {
                CannonTowerUpgradeCostTemp = new List<RewardLo>();
                for (int idx = 0; idx < CannonTowerUpgradeCostLength; ++idx)
                {
                    CannonTowerUpgradeCostTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.CannonTowerUpgradeCost = CannonTowerUpgradeCostTemp;
            return ret;
        }

        public static Dictionary<int, DefenseLevelConfigLO> Dictionary { get; private set; }
        /// <summary>
        /// The dictionary is created on the first call and kept afterwards, so repeated calls add
        /// to it. A duplicate id, whether within one stream or across calls, makes Dictionary.Add
        /// throw ArgumentException partway through, and the records read before it stay in the
        /// table.
        /// </summary>
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, DefenseLevelConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                DefenseLevelConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        /// <summary>
        /// Returns null both before any Parse call and for an unknown id, so a null result does not
        /// tell those two cases apart.
        /// </summary>
        public static DefenseLevelConfigLO Get(int id)
        {
            DefenseLevelConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Returns the live dictionary itself, which is null until Parse has run.
        /// </summary>
        public static Dictionary<int, DefenseLevelConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
