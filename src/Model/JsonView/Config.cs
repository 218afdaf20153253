/*
 * Serializable settings record with the three resource views plus click increment, click speed and
 * balance resource speed, the same values that Game.Builder takes.
 */
using System;

namespace HoneyClicker.Model.JsonView
{
    [Serializable]
    public class Config
    {
        public ProductView mainResource;
        public ProductView secondResource;
        public ProductView balanceResource;
        public float clickIncrement;
        public float clickSpeed;
        public int bResourceSpeed;
    }
}
