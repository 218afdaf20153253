/*
 * Wrapper for reading the weapon type list from JSON.
 */
using System;

namespace HoneyClicker.Model.JsonView
{
    [Serializable]
    public class WeaponTypeConfig
    {
        public WeaponType[] types;
    }
}
