/*
 * Decides once, on first use, whether the device is low-memory by comparing its application
 * working-set limit with a threshold.
 */
using System;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        public static class LowMemoryHelper {
		    static LowMemoryHelper() {
		        try {
		            var apl = (long)DeviceExtendedProperties.GetValue("ApplicationWorkingSetLimit");
		
		            // 90 MB is 94,371,840 bytes; a limit exactly equal counts as not low.
		            if (apl < 90 * 1024 * 1024) {
		                IsLowMemDevice = true;
		            } else {
		                IsLowMemDevice = false;
		            }
		        } catch (ArgumentOutOfRangeException) {
		            // If the property is unavailable, the device is treated as not low-memory.
		            IsLowMemDevice = false;
		        }
		    }
		
		    public static bool IsLowMemDevice { get; set; }
		}
    }
}
