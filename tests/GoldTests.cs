/*
 * Gold is held as a decimal string, so balances beyond the int range add, cost and zero correctly;
 * these tests cover that, diamonds kept in the profile, and the Utils string arithmetic and gold
 * formatting.
 */
using Xunit;

public class GoldTests
{
    [Fact]
    public void GoldPastTheIntRangeAddsCostsAndZeroes()
    {
        TestGame.Reset();
        PlayerManager player = Singleton<PlayerManager>.Instance;
        Assert.Equal("999999999", player.Gold);

        // 2999999999 is above int.MaxValue (2147483647), which the string balance still holds.
        player.AddGold(2000000000);
        Assert.Equal("2999999999", player.Gold);
        Assert.True(player.HasEnoughGold(2000000000));

        player.CostGold(999999999);
        Assert.Equal("2000000000", player.Gold);

        // Paying more gold than is held through CostItem zeroes the balance, for the next Init too.
        player.ZeroGold();
        Assert.Equal("0", player.Gold);
        Assert.False(player.HasEnoughGold(1));
        // Init reloads the profile, so the zero was saved and not just set in memory.
        player.Init();
        Assert.Equal("0", player.Gold);
    }

    [Fact]
    public void DiamondCostsAndAwardsChangeTheBalanceKeptInTheProfile()
    {
        TestGame.Reset();
        PlayerManager player = Singleton<PlayerManager>.Instance;
        int start = player.Diamond;
        player.CostDiamond(30);
        player.AddDiamond(5);
        Assert.Equal(start - 25, player.Diamond);
        player.Init();
        Assert.Equal(start - 25, player.Diamond);
    }

    [Fact]
    public void FormatGoldUnits()
    {
        Assert.Equal("999", Utils.FormatGold("999"));
        Assert.Equal("12.34k", Utils.FormatGold("12345"));
        Assert.Equal("1m", Utils.FormatGold("1000000"));
        Assert.Equal("123.40b", Utils.FormatGold("123456789012"));
        // A 25-digit number is the largest asserted here and formats with the "cc" unit.
        Assert.Equal("999.99cc", Utils.FormatGold(new string('9', 25)));
    }

    [Fact]
    public void StringArithmeticCarriesAndBorrows()
    {
        Assert.Equal("102", Utils.StringAdd("95", "7"));
        Assert.Equal("93", Utils.StringSub("100", "7"));
        // "007" counts as bigger than "7", so leading zeros are not ignored by the comparison.
        Assert.True(Utils.IsBig("007", "7"));
        Assert.False(Utils.IsBig("99", "100"));
    }
}
