/*
 * One check that Upgrade answers from its factory's count and whether its cost can be paid.
 */
namespace HoneyClicker.Model
{
    public interface IAvailable
    {
        bool IsAvailable();
    }
}
