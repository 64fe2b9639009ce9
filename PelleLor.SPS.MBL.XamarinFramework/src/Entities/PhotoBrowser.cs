/*
 * Settings for the photo viewer. Show passes this whole object to the platform IPhotoBrowser
 * service found through DependencyService, and the static Close needs no instance.
 */
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.XamarinFramework.Entities
{
    public class PhotoBrowser
    {
        public List<Photo> Photos { get; set; }

        public Action<int> ActionButtonPressed { get; set; }

        /// <summary>
        /// Index into Photos; no range check is made here.
        /// </summary>
        public int StartIndex { get; set; }

        public bool EnableGrid { get; set; }

        public void Show()
        {
            DependencyService.Get<IPhotoBrowser>().Show(this);
        }

        public static void Close()
        {
            DependencyService.Get<IPhotoBrowser>().Close();
        }
    }
}
