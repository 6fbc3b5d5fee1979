/*
 * Tests the store on the Lvls scene through IAPManager. Covered are prices that appear after a
 * delay, the offline failure message, and a failed unpaid purchase. Also covered are approved
 * purchases saved as "rmvd", "unlock" and "StSq", and Restore, which reaches the store only on
 * Apple platforms. Each purchase test restarts the scene to check that saved state is applied
 * again at start.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : PhoneTest
{
    [Fact]
    public void PricesShowTwoSecondsAfterTheStart()
    {
        Start("Lvls");
        // Prices stay empty at start and are filled in about two seconds later.
        Assert.Equal("", Label("Price1").text);
        Engine.Run(2f);
        Assert.Equal(new[] { "0.99 $", "1.99 $", "2.99 $" }, new[] { Label("Price1").text, Label("Price2").text, Label("Price3").text });
    }

    [Fact]
    public void OfflineTheStoreSaysConnectionFailed()
    {
        Environment.SetEnvironmentVariable("OFFLINE", "1");
        Start("Lvls");
        Assert.Equal("connection failed", Label("resultText").text);
        Engine.Run(1.8f);
        // Buying while offline keeps the connection failure message.
        Iap.BuyRAds();
        Assert.Equal("connection failed", Label("resultText").text);
    }

    [Fact]
    public void BoughtStartUnlocksAndAddsThePlusPackOnce()
    {
        // These values are saved as if a purchase of the plus pack had already happened.
        PlayerPrefs.SetInt("rmvd", 1);
        PlayerPrefs.SetInt("unlock", 2);
        Start("Lvls");
        Assert.False(Find("RemoveAdsButton").activeSelf);
        Assert.False(Find("IAPpnel").activeSelf);
        Assert.False(Find("Lock5").activeSelf);
        // After a second start StSq is still 50, not 100.
        Start("Lvls");
        Assert.Equal(50, PlayerPrefs.GetInt("StSq"));
    }

    [Fact]
    public void UnpaidPurchaseFailsAndSavesNothing()
    {
        Start("Lvls");
        // No purchase was approved first, so the buy must fail and nothing must be saved.
        Iap.BuyRAdsUnlockPlus();
        Assert.Equal("purchase failed", Label("resultText").text);
        Assert.Equal(0, PlayerPrefs.GetInt("rmvd"));
        Assert.Equal(0, PlayerPrefs.GetInt("StSq"));
        Assert.True(Find("Lock2").activeSelf);
    }

    [Theory]
    [InlineData("BuyRAds", 0, 0)]
    [InlineData("BuyRAdsUnlock", 1, 0)]
    [InlineData("BuyRAdsUnlockPlus", 2, 50)]
    public void ApprovedPurchaseIsSavedShownAndKept(string buy, int unlock, int squares)
    {
        Start("Lvls");
        StandInStore.ApproveNextPurchase();
        // The method is looked up by name, so one test body covers all three purchases.
        typeof(IAPManager).GetMethod(buy).Invoke(Iap, null);
        Assert.Equal(1, PlayerPrefs.GetInt("rmvd"));
        Assert.Equal(unlock, PlayerPrefs.GetInt("unlock"));
        Assert.False(Find("RemoveAdsButton").activeSelf);
        Assert.False(Find("IAPpnel").activeSelf);
        // Lock2 stays shown only when the purchase unlocked nothing.
        Assert.Equal(unlock == 0, Find("Lock2").activeSelf);
        Assert.Equal("1", Label("Pack1").text);
        Assert.True(Find("PackSign2").activeSelf);
        Assert.Equal("purchasing completed", Label("resultText").text);
        Engine.Run(2f);
        Assert.Equal("thank you for your purchase", Label("resultText").text);
        // Starting again checks that the saved purchase is applied at start and the lock state is
        // kept.
        Start("Lvls");
        Assert.Equal(squares, PlayerPrefs.GetInt("StSq"));
        Assert.Equal(unlock == 0, Find("Lock2").activeSelf);
    }

    [Fact]
    public void RestoreAsksTheStoreOnApplePlatformsAlone()
    {
        Start("Lvls");
        Iap.RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", Output);
        // Switching the platform to iPhone makes the same call go on to the store.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Iap.RestorePurchases();
        Assert.Contains("RestorePurchases continuing: True", Output);
    }
}
