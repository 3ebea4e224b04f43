/*
 * Checks the web-facing screens: the About and Store buttons by platform and network state, the
 * store page with its banner and parental gate, the older store screen and the About page. A
 * "link" command feeds a URL to a named page object. The gate is answered by typing into its
 * InputField and clicking OkButton. Results are read from "[web]", "[appstore]" and "[url]" lines
 * in Said.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class WebTests : GameTest
    {
        /// <summary>
        /// Reads a UI element's anchored position; the cast throws for an object whose transform is
        /// not a RectTransform.
        /// </summary>
        static Vector2 Anchored(string name) { return ((RectTransform)Named(name).transform).anchoredPosition; }

        [Theory]
        [InlineData("IPhonePlayer", true)]
        [InlineData("Android", false)]
        public void WebButtonsComeUpWithTheNetAndHideWithoutIt(string platform, bool store)
        {
            Start("--platform", platform);
            Do("wait 3");
            // The Store button shows only on IPhonePlayer, opposite About at x -200. A net Error
            // moves About from y -450 up to -200, and NetVerified puts it back.
            Assert.Equal(new Vector2(200, -450), Anchored("AboutButton"));
            Assert.True(Named("AboutButton").activeSelf);
            Assert.Equal(store, Named("StoreButton").activeSelf);
            if (store) Assert.Equal(new Vector2(-200, -450), Anchored("StoreButton"));
            Do("net Error", "wait 2");
            Assert.Equal(-200f, Anchored("AboutButton").y);
            Do("net NetVerified", "wait 2");
            Assert.Equal(-450f, Anchored("AboutButton").y);
        }

        [Fact]
        public void StorePageLinksGoThroughTheGateToTheAppStoreOrTheBrowserAndTheBannerClosesIt()
        {
            Start();
            Do("wait 3", "click StoreButton");
            Assert.Contains("[web] HtmlPageObject: shown https://store.example/store/Store.html", Said);
            Assert.Contains("[web] BannerPageObject: shown ", Said);
            // While the store page is open the start button is not interactable; closing the
            // banner restores it.
            Assert.False(Named("StartButton").GetComponent<Button>().interactable);

            // An app link hides the page and opens the gate. Once the gate is passed, the id at
            // the end of the link, 123 here, goes to the app store, and music stays stopped until
            // storeclose.
            Do("link HtmlPageObject uniwebview://open?iTunes=https://apps.example/app/id123", "wait 0.5");
            Assert.Contains("[web] HtmlPageObject: hidden", Said);
            Assert.True(Named("ParentalGate").GetComponent<Canvas>().enabled);
            Do("type InputField 1990", "click OkButton", "wait 1");
            Assert.Contains("[appstore] 123", Said);
            Assert.False(Named("MusicSourceB").GetComponent<AudioSource>().isPlaying);
            Do("storeclose", "wait 1");
            Assert.True(Named("MusicSourceB").GetComponent<AudioSource>().isPlaying);

            // A web link also passes through the gate and opens with its scheme separators
            // restored.
            Do("link HtmlPageObject weblink://open?address=httpswww.example.com/news", "wait 0.5", "type InputField 1990", "click OkButton");
            Assert.Contains("[url] https://www.example.com/news", Said);

            Do("link BannerPageObject uniwebview://close");
            // Closing the banner hides the page, so its last hidden line comes after its last
            // shown line.
            Assert.True(Said.LastIndexOf("[web] HtmlPageObject: hidden") > Said.LastIndexOf("[web] HtmlPageObject: shown"));
            Assert.True(Named("StartButton").GetComponent<Button>().interactable);

            // A declined app link and then an accepted one open the store once.
            Start("--platform", "Android");
            Do("wait 3");
            Find<HtmlPageManager>().ShowPage();
            // CloseButton declines the gate, so only the second, accepted link reaches the app
            // store.
            Do("link HtmlPageObject uniwebview://open?iTunes=https://apps.example/app/id123", "wait 0.5", "click CloseButton", "wait 0.5");
            Do("link HtmlPageObject uniwebview://open?iTunes=https://apps.example/app/id123", "wait 0.5", "type InputField 1990", "click OkButton");
            Assert.Equal(1, Count("[appstore] 123"));
        }

        [Fact]
        public void OldStoreOpensTheAppStoreOnPhonesThePretendOneOnDesktopsAndReturnsOnDecline()
        {
            Start();
            Do("wait 3", "click OldStoreButton");
            Assert.Contains("[web] WebStoreObj: shown https://store.example/store/Store.html", Said);
            Do("link WebStoreObj uniwebview://open?iTunes=https://apps.example/app/id55", "type InputField 1990", "click OkButton");
            Assert.Contains("[appstore] 55", Said);
            Do("storeclose", "wait 0.5");
            // With no platform given, closing the app store shows the store page again, and so
            // does declining the gate, so the shown count goes to 2 and then 3.
            Assert.Equal(2, Count("[web] WebStoreObj: shown"));
            Do("link WebStoreObj uniwebview://open?iTunes=https://apps.example/app/id55", "click CloseButton");
            Assert.Equal(3, Count("[web] WebStoreObj: shown"));
            Do("link StoreManagerBannerObj uniwebview://close");
            Assert.EndsWith("[web] WebStoreObj: hidden", Said.TrimEnd());

            Start("--platform", "OSXPlayer");
            Do("wait 3", "click OldStoreButton", "link WebStoreObj uniwebview://open?iTunes=https://apps.example/app/id55", "type InputField 1990", "click OkButton");
            // On OSXPlayer, passing the gate opens the PretendAppStore panel instead, and closing
            // it leaves the shown count at 2.
            Assert.True(Named("PretendAppStore").activeSelf);
            Do("click PretendAppStoreCloseButton");
            Assert.False(Named("PretendAppStore").activeSelf);
            Assert.Equal(2, Count("[web] WebStoreObj: shown"));
        }

        [Fact]
        public void AboutPageShowsAfterTheGateAndItsLinksOpenTheAppStoreOrTheBrowser()
        {
            Start();
            // The gate comes before the About page; once the page and banner are shown, an app
            // link goes straight to the app store and a plain http link opens in the browser.
            Do("wait 3", "click AboutButton", "wait 0.4");
            Assert.True(Named("ParentalGate").GetComponent<Canvas>().enabled);
            Do("type InputField 1990", "click OkButton");
            Assert.Contains("[web] AboutPageObj: shown ", Said);
            Assert.Contains("[web] AboutManagerBannerObj: shown ", Said);
            Do("link AboutPageObj uniwebview://open?iTunes=https://apps.example/app/id77");
            Assert.Contains("[appstore] 77", Said);
            Do("link AboutPageObj http://example.com/about");
            Assert.Contains("[url] http://example.com/about", Said);
            Do("link AboutManagerBannerObj uniwebview://close");
            Assert.Contains("[web] AboutPageObj: hidden", Said);
        }
    }
}
