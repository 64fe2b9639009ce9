/*
 * A plain data holder for one side-menu entry: its label, icon, target page type and the Id that
 * LeftNavViewModel routes on.
 */
using System;

namespace PelleLor.SPS.MBL.ViewModels
{
    public class MenuItemViewModel
    {
        public string Title { get; set; }

        public string IconSource { get; set; }

        public Type NavigationPageType { get; set; }

        public string Id { get; set; }
    }
}
