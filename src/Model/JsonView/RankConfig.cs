/*
 * Wrapper for reading the rank list from JSON.
 */
using System;

namespace HoneyClicker.Model.JsonView
{
    [Serializable]
    public class RankConfig
    {
        public Rank[] ranks;
    }
}
