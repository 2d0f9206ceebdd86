/*
 * Shows a coin amount and animates moving it. PayOut counts the label down while the header's coin
 * display counts up, and Pay does the reverse, both over about three seconds. Either call records
 * the account's coin total and enables Update, which lowers priceLeft each frame and redraws both
 * labels until it reaches zero. It then stops the coin effect and calls the finish callback, and
 * IsBusy reports whether that animation is still running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelPriceInfo : MonoBehaviour
{
    public Text labelText;
    public Text labelPrice;
    public CoinMover coinMover;

    public int price;
    private float priceLeft;
    private float initialPrice;
    private float decreasePrice;
    private bool payoutEnabled = false;
    private MenuHeader menuHeader;
    private int initialCoins;
    private Action onPayoutFinished;
    private bool payout;
    private bool reduceMoney;

    public void Awake()
    {
        if (coinMover != null)
            coinMover.Reset();
    }

    public bool IsBusy()
    {
        return payoutEnabled;
    }

    public void SetPrice(int price_)
    {
        price = price_;
        labelPrice.text = "" + price.ToString("N0");
        payoutEnabled = false;
    }

    public void SetPrice(GameModeDefinition gameModeDefinition, EventConfiguration eventConfiguration=null ,DivisionDefinition division = null, TeamDefinition teamHome = null, TeamDefinition teamAway = null, int difficulty = -1, bool refund = false)
    {
        SetPrice(GameEngineSingleton<GameProfile>.Instance.GetPrize(gameModeDefinition, eventConfiguration, division, teamHome, teamAway, difficulty, refund));
    }

    public void PayOut(MenuHeader menuHeader_, Action onPayoutFinished_ = null, float time=2f, float initialDelay=1f)
    {
        this.menuHeader = menuHeader_;
        onPayoutFinished = onPayoutFinished_;
        // A zero prize finishes at once, with no coin effect, and invokes the callback
        // immediately.
        if (price == 0)
        {
            payoutEnabled = false;
            if (onPayoutFinished != null)
                onPayoutFinished();
            return;
        }

        coinMover.Spawn(labelPrice.transform, menuHeader.labelCoins.transform);

        priceLeft = price;
        initialPrice = priceLeft;
        initialCoins = GameEngineSingleton<PlayerAccount>.Instance.userProfile.coins;
        // The amount drops by a third of itself per second, so any non-zero price takes about
        // three seconds: with 300 coins, priceLeft is 150 after 1.5 seconds.
        decreasePrice = priceLeft / 3;
        payoutEnabled = true;
        payout = true;
    }

    public void Pay(int price_, MenuHeader menuHeader_, Action onPayoutFinished_ = null, bool showCoins=true, bool reduceMoney_ = true,  float time=2f, float initialDelay=1f)
    {
        this.price = price_;
        this.menuHeader = menuHeader_;
        onPayoutFinished = onPayoutFinished_;

        if (showCoins)
            coinMover.Spawn(menuHeader.labelCoins.transform, labelPrice.transform);

        // With a price of 0, the first Update already ends the animation, because priceLeft starts
        // and stays at zero.
        priceLeft = price;
        initialPrice = priceLeft;
        initialCoins = GameEngineSingleton<PlayerAccount>.Instance.userProfile.coins;
        decreasePrice = priceLeft / 3;
        payoutEnabled = true;
        payout = false;
        reduceMoney = reduceMoney_;
    }

    // Update is called once per frame
    public void Update()
    {
        if (!payoutEnabled)
        {
            return;
        }

        priceLeft -= decreasePrice * Time.deltaTime;
        // Clamping to exactly zero is what lets the equality check below end the animation.
        if (priceLeft < 0)
            priceLeft = 0;

        if (payout)
        {
            // Payout example: with a price of 300, initialCoins of 1000 and priceLeft of 150, this
            // label shows 150 and the header shows 1150.
            labelPrice.text = "" + ((int)priceLeft).ToString("N0");
            menuHeader.SetCoinsLabel((int)(this.initialCoins + this.price - priceLeft));
        }
        else
        {
            // Paying shows the amount already moved, 300 minus 150 giving 150, and when
            // reduceMoney is set the header shows 1000 minus 150, which is 850.
            labelPrice.text = "" + ((int)initialPrice - (int)priceLeft).ToString("N0");
            if (reduceMoney)
                menuHeader.SetCoinsLabel((int)(this.initialCoins - (this.price - priceLeft)));
        }

        if (priceLeft == 0)
        {
            payoutEnabled = false;
            coinMover.Stop();
            if (onPayoutFinished != null)
                onPayoutFinished();
        }
    }
}
