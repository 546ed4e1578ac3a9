/*
 * Holds one skill definition row. The p and v fields form 29 numbered pairs read by
 * SkillDefParser: pN names a public field or property of the created SkillData subclass, and vN
 * holds its value as text.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
	public class SkillDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string code;
        public string name;
        public int level_required;
        public bool show_in_ui;
        public string next_skill_id;
        public string tooltip;
        public string icon;

        /// <summary>
        /// An empty pN makes the parser skip that pair, whatever vN holds.
        /// </summary>
        public string p1, p2, p3, p4, p5;
        public string p6, p7, p8, p9, p10;
        public string p11, p12, p13, p14, p15;
        
        public string p16, p17, p18, p19, p20;
        public string p21, p22, p23, p24, p25;
        public string p26, p27, p28, p29;

        public string v1, v2, v3, v4, v5, v6, v7, v8, v9;
        public string v10, v11, v12, v13, v14, v15, v16, v17, v18, v19;
        public string v20, v21, v22, v23, v24, v25, v26, v27, v28, v29;
        
        public string Id { get { return id; } }

        public int DefId { get { return def_id; } }

        public void Parse() { }
    }
}
