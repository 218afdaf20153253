/*
 * Upgrade list tab that uses the BaseListTab<Upgrade> behaviour with nothing added.
 */
using HoneyClicker.Interface.Lists;
using HoneyClicker.Model;
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Tabs
{
    public class TabUpgrade : BaseListTab<Upgrade>
    {
    }
}
