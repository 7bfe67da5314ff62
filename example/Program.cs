/*
 * Runs one brightness round trip on one ECBrightness, filling a single BRIGHTNESS_VALUES by
 * reference before and after the write, then writes and reads back the auto-brightness setting.
 */
using System;
using Advantech.Win32.Driver;

/// <summary>
/// Reads the brightness, sets it to the first argument and the auto-brightness setting to the second.
/// </summary>
class Program
{
    static void Main(String[] args)
    {
        ECBrightness brightness = new ECBrightness();
        ECBrightness.BRIGHTNESS_VALUES values = new ECBrightness.BRIGHTNESS_VALUES();
        brightness.GetBrightnessValue(ref values);
        Console.WriteLine("current {0}, minimum {1}, maximum {2}", values.CurrentValue, values.MinValue, values.MaxValue);

        // Both arguments are required: a missing one throws IndexOutOfRangeException, and text
        // outside the uint range, or not a whole number, makes Parse throw.
        brightness.SetBrightnessValue(UInt32.Parse(args[0]));
        brightness.GetBrightnessValue(ref values);
        Console.WriteLine("brightness {0}", values.CurrentValue);

        uint id = (uint)ECBrightness.EC_BRIGHTNESS_CONFIG_ID.EC_BRIGHTNESS_ID_AUTO_BRIGHTNESS;
        uint auto = 0;
        brightness.SetBrightnessConfig(id, UInt32.Parse(args[1]));
        brightness.GetBrightnessConfig(id, ref auto);
        Console.WriteLine("auto brightness {0}", auto);
    }
}
