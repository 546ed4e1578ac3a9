/*
 * Popup properties that carry an arbitrary, serializable list of name/value string pairs instead
 * of typed fields.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Presentation
{
    [Serializable]
    public class UnknownPopupProperty
    {
        public string Name;
        public string Value;
    }
    
    [Serializable]
    public class UnknownPopupProperties : PopupProperties
    {
        public List<UnknownPopupProperty> Properties;
    }
}
