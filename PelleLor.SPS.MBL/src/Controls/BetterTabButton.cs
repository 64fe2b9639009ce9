/*
 * A button that, when clicked, makes itself the selected tab of the BetterTabs control two levels
 * up its visual tree.
 */
using System;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Controls
{
    public class BetterTabButton : Button
    {        
        public BetterTabButton() { 
            Clicked += ThisTabButtonClicked;              
        }

        public void ThisTabButtonClicked(object s, EventArgs e) {
		    var parentTabs = validParentBetterTabs();
		    if (parentTabs == null) return;
		    parentTabs.SelectedTabButton = this;
	    }

	    BetterTabs validParentBetterTabs() {
            // The type must match exactly, so a subclass of BetterTabs as grandparent also leads
            // to the exception.
            if (Parent != null && Parent.Parent != null && Parent.Parent.GetType() == typeof(BetterTabs))
                return (BetterTabs)Parent.Parent;
            throw new Exception("Grandparent of a BetterTabButton must be a BetterTabs");
        }
    }
}
