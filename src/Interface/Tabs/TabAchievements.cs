/*
 * Achievement list tab that uses the generic list behaviour without changes.
 */
using HoneyClicker.Model;

namespace HoneyClicker.Interface.Tabs
{
    public class TabAchievements : BaseListTab<Achievement>
    {
    }
}
