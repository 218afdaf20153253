/*
 * A base list item whose UpdateViewState does nothing unless overridden.
 */
using UnityEngine;

namespace HoneyClicker.Interface.Lists
{
    public class BaseItem : MonoBehaviour
    {
        public virtual void UpdateViewState()
        {
            
        }
    }
}
