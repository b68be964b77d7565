/*
 * Holds a list of SoulAdsItem in a Unity-serializable class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MimeZa
{
    [System.Serializable]
    public class SoulAdsList
    {
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<SoulAdsItem> data = new List<SoulAdsItem>();
    }
}
