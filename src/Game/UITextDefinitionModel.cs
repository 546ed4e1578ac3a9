/*
 * Defines one UI text row, read from the UITexts table, and the container that holds the loaded
 * list. Id and DefId expose the text and numeric keys, Parse does no work, and the container's
 * Data property reads and writes the UITexts field.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    [SQLite4Unity3d.Table("UITexts")]
    public class UITextDefData : Definition, IDefItem
    {
	    public string id;
	    public int def_id;
		public string text;

        public UITextDefData()
        {

        }

        public void Parse()
        {

        }

        public string Id => id;
        public int DefId => def_id;
    }

    [Serializable]
    public class UITextsDefData : DefData<UITextDefData>
    {
        public List<UITextDefData> UITexts;

        public List<UITextDefData> Data
        {
            get { return UITexts; }
            set { UITexts = value; }
        }
    }
}
