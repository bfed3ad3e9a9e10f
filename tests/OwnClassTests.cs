/*
 * Checks the project's Constant helpers, EventBus dispatch and removal rules, and SharedPreUtils
 * defaults and storage with plain xUnit asserts. ConstantGetIndexTests and SharedPreUtilsTests
 * join the "Engine" collection, while ConstantRuleTests and EventBusTests do not. EventBus tests
 * use fresh keys because the bus is a shared instance.
 */
using System;
using System.Collections.Generic;
using Xunit;

// Tests of the project's own classes that need no running scene: Constant's rules, EventBus and
// SharedPreUtils.
public class ConstantRuleTests
{
    [Theory]
    [InlineData("110101199003071234", true)]
    [InlineData("11010119900307123X", true)]
    [InlineData("11010119900307123x", true)]
    [InlineData("110101900307123", true)]      // 15 digits
    [InlineData("1101011990030712", false)]    // 16 digits
    [InlineData("1101011990030712345", false)] // 19 digits
    [InlineData("11010119900307123Y", false)]
    [InlineData("1101011990030X1234", false)]
    [InlineData("", false)]
    [InlineData(null, false)]
    public void IsIDCard(string text, bool expected)
    {
        // Accepts 18 characters made of 17 digits and a final digit, X or x, or accepts 15 digits;
        // a letter in any other place, other lengths, empty and null are rejected.
        Assert.Equal(expected, Constant.IsIDCard(text));
    }

    [Theory]
    [InlineData("张三", true)]
    [InlineData("一", true)]          // U+4E00
    [InlineData("\u9FA5", true)]
    [InlineData("\u9FA6", false)]
    [InlineData("〇", false)]         // U+3007, not in the range
    [InlineData("张3", false)]
    [InlineData("张 三", false)]
    [InlineData("abc", false)]
    [InlineData("", false)]
    [InlineData(null, false)]
    public void IsChineseCharacter(string text, bool expected)
    {
        // Every character must lie in U+4E00 to U+9FA5; one character outside that range, such as
        // a digit or a space, makes the result false.
        Assert.Equal(expected, Constant.IsChineseCharacter(text));
    }

    [Theory]
    [InlineData(0.299f, 2, "0.29")]
    [InlineData(0.29f, 2, "0.29")]   // 0.29f is 0.28999999..., still 0.29
    [InlineData(0.3f, 2, "0.30")]
    [InlineData(5f, 2, "5.00")]
    [InlineData(1.999f, 0, "1")]
    [InlineData(12.345f, 1, "12.3")]
    public void ToFixedFloor(float value, int digits, string expected)
    {
        // Cuts the value down to the given number of digits instead of rounding and pads with
        // zeros; 1.999 with 0 digits gives "1", and 5 with 2 digits gives "5.00".
        Assert.Equal(expected, Constant.ToFixedFloor(value, digits));
    }

    /// <summary>
    /// Builds Unix milliseconds from local wall-clock time, so IsDiffDate is checked against local
    /// calendar days.
    /// </summary>
    static long LocalMs(int y, int mo, int d, int h, int mi) =>
        new DateTimeOffset(new DateTime(y, mo, d, h, mi, 0, DateTimeKind.Local)).ToUnixTimeMilliseconds();

    [Fact]
    public void IsDiffDate_ComparesLocalDays()
    {
        Assert.False(Constant.IsDiffDate(LocalMs(2024, 5, 1, 0, 1), LocalMs(2024, 5, 1, 23, 59)));
        Assert.True(Constant.IsDiffDate(LocalMs(2024, 5, 1, 23, 59), LocalMs(2024, 5, 2, 0, 1)));
        // The same month and day in another year still counts as a different date.
        Assert.True(Constant.IsDiffDate(LocalMs(2024, 5, 1, 12, 0), LocalMs(2025, 5, 1, 12, 0)));
    }

    [Fact]
    public void FormatTime_IsMinutesAndSeconds()
    {
        // Seconds are shown as mm:ss, so 75 gives "01:15" and a negative value gives "00:00".
        Assert.Equal("05:00", Constant.ForMatTime(300));
        Assert.Equal("01:15", Constant.FormatTime(75));
        Assert.Equal("00:00", Constant.FormatTime(-3));
    }

    [Fact]
    public void GetTransId_IsNewEachCall()
    {
        // Two calls in a row must return different ids and different keys.
        Assert.NotEqual(Constant.GetTransId(), Constant.GetTransId());
        Assert.NotEqual(Constant.GetEventKay(), Constant.GetEventKay());
    }
}

[Collection("Engine")]
public class ConstantGetIndexTests
{
    [Fact]
    public void GetIndex_StaysInBoundsAndSkipsZeroWeights()
    {
        // With weights {1, 0, 3}, index 1 must never be drawn; missing index 0 in 300 draws has a
        // chance of (3/4)^300, so both 0 and 2 are expected.
        var seen = new HashSet<int>();
        var weights = new List<int> { 1, 0, 3 };
        for (int k = 0; k < 300; k++)
        {
            int i = Constant.GetIndex(weights);
            Assert.InRange(i, 0, weights.Count - 1);
            Assert.NotEqual(1, i);
            seen.Add(i);
        }
        Assert.Equal(new HashSet<int> { 0, 2 }, seen);
    }

    [Fact]
    public void GetIndex_EdgeLists()
    {
        // An empty list or an all-zero list yields 0, and a single nonzero weight is always
        // chosen.
        Assert.Equal(0, Constant.GetIndex(new List<int>()));
        Assert.Equal(0, Constant.GetIndex(new List<int> { 0, 0 }));
        for (int k = 0; k < 50; k++)
        {
            Assert.Equal(1, Constant.GetIndex(new List<int> { 0, 5 }));
            Assert.Equal(0, Constant.GetIndex(new List<int> { 7 }));
        }
    }
}

public class EventBusTests
{
    /// <summary>
    /// Each test gets a new key because listeners stay registered on the shared bus after a test
    /// ends.
    /// </summary>
    static string NewKey() => "--test-" + Guid.NewGuid().ToString("N") + "--";

    [Fact]
    public void Emit_CallsListenersInOrderWithData()
    {
        string key = NewKey();
        var calls = new List<string>();
        EventBus.GetInstance().AddListener(key, d => calls.Add("a" + d));
        EventBus.GetInstance().AddListener(key, d => calls.Add("b" + d));
        EventBus.GetInstance().AddListener(key, d => calls.Add("c" + d));

        EventBus.GetInstance().Emit(key, 1);

        Assert.Equal(new[] { "a1", "b1", "c1" }, calls);
    }

    [Fact]
    public void RemovalDuringEmit_DoesNotChangeThatEmit()
    {
        string key = NewKey();
        var calls = new List<string>();
        Action<object> b = d => calls.Add("b");
        Action<object> late = d => calls.Add("late");
        EventBus.GetInstance().AddListener(key, d =>
        {
            calls.Add("a");
            EventBus.GetInstance().RemoveListener(key, b);
            EventBus.GetInstance().AddListener(key, late);
        });
        EventBus.GetInstance().AddListener(key, b);

        EventBus.GetInstance().Emit(key);
        // Changes made during an emit take effect only on the next emit: b still runs this time
        // and late does not.
        Assert.Equal(new[] { "a", "b" }, calls);

        calls.Clear();
        EventBus.GetInstance().Emit(key);
        Assert.Equal(new[] { "a", "late" }, calls);
    }

    [Fact]
    public void RemoveListener_RemovesOneRegistration()
    {
        string key = NewKey();
        int count = 0;
        Action<object> l = d => count++;
        EventBus.GetInstance().AddListener(key, l);
        // Adding the same delegate twice makes two registrations; each RemoveListener drops one,
        // so the count stays at 1 after the second removal.
        EventBus.GetInstance().AddListener(key, l);

        EventBus.GetInstance().RemoveListener(key, l);
        EventBus.GetInstance().Emit(key);
        Assert.Equal(1, count);

        EventBus.GetInstance().RemoveListener(key, l);
        EventBus.GetInstance().Emit(key);
        Assert.Equal(1, count);
    }
}

[Collection("Engine")]
public class SharedPreUtilsTests
{
    [Fact]
    public void UnsetKeys_GiveTheDefaults()
    {
        string key = "test_" + Guid.NewGuid().ToString("N");
        var prefs = SharedPreUtils.GetInstance();

        // An unset key reads as "0" from getstring unless a default is given.
        Assert.Equal("0", prefs.getstring(key));
        Assert.Equal("x", prefs.getstring(key, "x"));
        Assert.Equal(7, prefs.getInt(key, 7));
        Assert.True(prefs.getBool(key, true));
        Assert.False(prefs.getBool(key, false));
        Assert.Equal(1.5f, prefs.getFloat(key, 1.5f));
    }

    [Fact]
    public void StoredValues_ReadBack_AndRemoveRestoresDefault()
    {
        string key = "test_" + Guid.NewGuid().ToString("N");
        var prefs = SharedPreUtils.GetInstance();
        try
        {
            prefs.putInt(key, 1);
            // An int stored as 1 reads as bool true, and 0 reads as false.
            Assert.True(prefs.getBool(key, false));
            prefs.putInt(key, 0);
            Assert.False(prefs.getBool(key, true));

            prefs.putstring(key + "s", "abc");
            Assert.Equal("abc", prefs.getstring(key + "s"));
            prefs.putFloat(key + "f", 2.25f);
            Assert.Equal(2.25f, prefs.getFloat(key + "f", 0));

            prefs.remove(key);
            Assert.Equal(5, prefs.getInt(key, 5));
        }
        finally
        {
            // All three keys are removed even when an assert fails, so no test keys stay stored.
            prefs.remove(key);
            prefs.remove(key + "s");
            prefs.remove(key + "f");
        }
    }
}
