/*
 * Checks that reads report a fixed 0 to 100 range, that brightness and auto-brightness writes come
 * back on the next read, and that the config id just past auto-brightness is refused for both get
 * and set. Each test builds its own ECBrightness, but the device state they touch is shared.
 */
using Advantech.Win32.Driver;
using Xunit;

/// <summary>
/// The library's jobs through new ECBrightness() and the stand-in in stubs/, whose state is shared
/// by the process, so all of them stay in this one class.
/// </summary>
public class ECBrightnessTests
{
    private const uint AUTO = (uint)ECBrightness.EC_BRIGHTNESS_CONFIG_ID.EC_BRIGHTNESS_ID_AUTO_BRIGHTNESS;

    [Fact]
    public void GetBrightnessValueReadsCurrentMinimumAndMaximum()
    {
        ECBrightness.BRIGHTNESS_VALUES values = new ECBrightness.BRIGHTNESS_VALUES();
        Assert.True(new ECBrightness().GetBrightnessValue(ref values));
        Assert.Equal(0u, values.MinValue);
        Assert.Equal(100u, values.MaxValue);
        // Any current value from 1 to 99 passes, which holds whether or not the 42 written by
        // another test came first.
        Assert.InRange(values.CurrentValue, 1u, 99u);
    }

    [Fact]
    public void SetBrightnessValueIsReadBack()
    {
        ECBrightness brightness = new ECBrightness();
        ECBrightness.BRIGHTNESS_VALUES values = new ECBrightness.BRIGHTNESS_VALUES();
        Assert.True(brightness.SetBrightnessValue(42));
        Assert.True(brightness.GetBrightnessValue(ref values));
        Assert.Equal(42u, values.CurrentValue);
    }

    [Fact]
    public void SetBrightnessConfigIsReadBack()
    {
        ECBrightness brightness = new ECBrightness();
        uint value = 0;
        Assert.True(brightness.SetBrightnessConfig(AUTO, 1));
        Assert.True(brightness.GetBrightnessConfig(AUTO, ref value));
        Assert.Equal(1u, value);
    }

    [Fact]
    public void RefusedBrightnessConfigReturnsFalseAndValueZero()
    {
        ECBrightness brightness = new ECBrightness();
        // Starting at 7 shows that the refused read clears the value to 0 instead of leaving it
        // unchanged.
        uint value = 7;
        Assert.False(brightness.GetBrightnessConfig(AUTO + 1, ref value));
        Assert.Equal(0u, value);
        Assert.False(brightness.SetBrightnessConfig(AUTO + 1, 1));
    }
}
