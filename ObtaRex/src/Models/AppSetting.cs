/*
 * Holds process-wide settings in static properties that other windows read and write, such as the
 * database name the dashboard uses and the demo and store flags set by activation. It also caches
 * the tax API token.
 */
using MahApps.Metro.IconPacks;
using System;
using System.Windows;
using System.Windows.Controls;
using TaxCollectData.Library.Business;
using TaxCollectData.Library.Dto.Content;

namespace ObtaRex.Models
{
    public static class AppSetting
    {
        public static string DbName { get; set; }
        public static bool ConnectToTax { get; set; }
        public static bool Demo { get; set; }
        public static bool IsStore { get; set; }
        public static bool IsSupport { get; set; }
        public static TokenModel TokenTax { get; set; }

        public static bool RequestTheToken()
        {
            // A cached token whose ExpiresIn is below 300, for example 120, is dropped so that a
            // new one is requested. Otherwise the cached token is kept and true is returned, while
            // a failed request leaves TokenTax null and returns false.
            if (TokenTax != null && TokenTax.ExpiresIn < 300)
            {
                TokenTax = null;
            }

            if (TokenTax == null)
            {
                try
                {
                    TokenTax = TaxApiService.Instance.TaxApis.RequestToken();
                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }

            }
            return true;
        }
    }
}
