/*
 * Extends the UI Dropdown with open and close events, raised from the overrides that build and
 * destroy the option list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    public delegate void DropdownOpen();
    public delegate void DropdownClose();
    public class BetterDropdown : Dropdown
    {
        public event DropdownOpen OnDropdownOpen = null;
        public event DropdownClose OnDropdownClose = null;

        protected override GameObject CreateDropdownList(GameObject template)
        {
            var obj = base.CreateDropdownList(template);
            // Raised after the base list exists, so handlers run once it is built.
            OnDropdownOpen?.Invoke();
            return obj;
        }

        protected override void DestroyDropdownList(GameObject dropdownList)
        {
            base.DestroyDropdownList(dropdownList);
            // Raised only after the base call has destroyed the list.
            OnDropdownClose?.Invoke();
        }
    }
}
