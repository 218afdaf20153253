/*
 * Wrapper for reading the weapon quality list from JSON.
 */
using System;

namespace HoneyClicker.Model.JsonView
{
    [Serializable]
    public class WeaponQualityConfig
    {
        public WeaponQuality[] qualities;
    }
}
