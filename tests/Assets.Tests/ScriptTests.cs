/*
 * Tests single scripts, services and converters against the shared running Game. Most of them
 * build objects on the loop thread through m_game.Do, let frames pass with Until or NextFrame, and
 * read results back the same way. Tests that create scene objects destroy them at the end, and
 * tests that change global state such as the culture or a signal listener restore it in a finally,
 * because the same game serves later tests. The culture, worker-thread and dictionary tests run
 * off the loop entirely.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts;
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using DiceMaster;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using PlayFab.ClientModels;
using SimpleBind.DataBinding.Converters;
using SimpleBind.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Assets.Tests
{
    /// <summary>
    /// The scene scripts, services and converters, each driven as the game drives it.
    /// </summary>
    [Collection("Game")]
    public class ScriptTests
    {
        readonly Game m_game;

        public ScriptTests(Game game)
        {
            m_game = game;
        }

        /// <summary>
        /// Lets at least one frame run, so behaviours made before it have had Start.
        /// </summary>
        void NextFrame()
        {
            // Time.time is read on the loop; once it grows, a tick has run since this point, and
            // behaviours made before it have had their Start.
            var now = m_game.Do(() => Time.time);
            m_game.Until(() => Time.time > now);
        }

        [Fact]
        public void ADialogShowsItsOwnOverlayAndTakesItAwayOnClose()
        {
            var manager = m_game.Do(() => UnityEngine.Object.FindObjectOfType<DialogManager>());
            // Overlays are counted as children of the manager's parent named after the block
            // overlay template plus "(Clone)", the name Unity gives instantiated copies.
            Func<GameObject[]> overlays = () => m_game.Do(() => manager.ParentTransform.Cast<Transform>()
                .Select(t => t.gameObject).Where(g => g.name == manager.BlockOverlay.name + "(Clone)").ToArray());
            // This count is the baseline, so overlays already present from earlier tests do not
            // affect the checks.
            var before = overlays().Length;

            var dialog = new OkDialogViewModel("Note", "A plain note");
            m_game.Do(() => ViewSignals.ShowDialog.Dispatch(dialog));
            // Showing the dialog must add exactly one copy, and that copy must be active while the
            // template itself stays inactive.
            Assert.Equal(before + 1, overlays().Length);
            Assert.True(m_game.Do(() => overlays().Last().activeInHierarchy));
            Assert.False(m_game.Do(() => manager.BlockOverlay.activeInHierarchy));

            // The dialog is closed through its own command; once the dialog view has changed, its
            // copy must be gone as well.
            m_game.Run("dialog.OkCommand");
            m_game.Until(() => m_game.View("dialog") != dialog);
            Assert.Equal(before, overlays().Length);
        }

        [Fact]
        public void FloatTextShowsAfterTheObjectWasHiddenDuringItsDelay()
        {
            var visual = m_game.Do(() =>
            {
                // A template with a Text and an Animator, handed to the visual as its template.
                var template = new GameObject("FloatText");
                template.AddComponent<Text>();
                template.AddComponent<Animator>();
                var v = new GameObject("Strength").AddComponent<AttributeTextVisual>();
                v.attributeKey = "STR";
                v.template = template;
                return v;
            });
            // The visual's Start must have run before the attribute signal is sent.
            NextFrame();

            m_game.Do(() =>
            {
                // The change is sent, and the object hidden and shown again, inside one call, so
                // the hide falls within the delay before the text appears; the text must still
                // appear afterwards.
                CharacterSignals.AttributeUpdated.Dispatch(new Character(), new AdventureAttribute { Key = "STR" }, 2f);
                visual.gameObject.SetActive(false);
                visual.gameObject.SetActive(true);
            });
            m_game.Until(() => visual.transform.childCount > 0, 5);
            // A change of 2 to STR must read "+2" on the first child created.
            Assert.Equal("+2", m_game.Do(() => visual.transform.GetChild(0).GetComponent<Text>().text));
            m_game.Do(() => UnityEngine.Object.Destroy(visual.gameObject));
        }

        [Fact]
        public void ARollIsReportedOnceWhenTheTimeoutForcesDiceThatHaveFinished()
        {
            var completions = 0;
            var generator = m_game.Do(() =>
            {
                var g = new GameObject("Dice Generator").AddComponent<DiceMasterGenerator>();
                g.spawner = new GameObject("Spawner").AddComponent<Spawner>();
                // The closure counts how many times RollComplete is raised; it runs on the loop,
                // and the test reads the count through Until.
                g.RollComplete.AddListener(() => completions++);
                return g;
            });
            NextFrame();

            // Two dice are rolled and the test waits for the single completion; forcing completion
            // after the dice have finished must not raise it a second time.
            m_game.Do(() => generator.Generate(2));
            m_game.Until(() => completions == 1);
            m_game.Do(() => generator.ForceDiceComplete());

            Assert.Equal(1, completions);
            Assert.Equal(2, m_game.Do(() => generator.DieResults.Count));
            // The total counted from the dice must equal the sum of the two reported results.
            Assert.Equal(m_game.Do(() => generator.DieResults.Sum()), m_game.Do(() => generator.CountDice()));
            m_game.Do(() =>
            {
                generator.ClearAll();
                UnityEngine.Object.Destroy(generator.spawner.gameObject);
                UnityEngine.Object.Destroy(generator.gameObject);
            });
        }

        [Fact]
        public void APlayerPayloadWithoutReadOnlyDataOrWithAnUnclassedItemUpdatesTheProfile()
        {
            // The profile, its owned adventures and its admin flag are captured so the payloads
            // below can send the same values back.
            var users = Provider.Get<IUserSystem>();
            var user = m_game.Do(() => users.CurrentUserProfile);
            var owned = m_game.Do(() => user.AdventuresOwned.ToList());
            var admin = m_game.Do(() => user.IsAdmin);
            var updates = 0;
            Action onUpdate = () => updates++;
            // The listener is removed in the finally so later tests do not increment this
            // closure's counter.
            UserSignals.UserInventoryUpdated.AddListener(onUpdate);
            try
            {
                // Only the balances, as a payload fetched without read-only data.
                m_game.Do(() => users.UpdateLoggedInUserProfile(new GetPlayerCombinedInfoResultPayload
                {
                    UserVirtualCurrency = new System.Collections.Generic.Dictionary<string, int> { { "HR", user.CurrentHearts }, { "GE", user.CurrentGems } }
                }));
                // A payload with balances only still raises exactly one inventory update and
                // leaves the admin flag as it was.
                Assert.Equal(1, updates);
                Assert.Equal(admin, m_game.Do(() => user.IsAdmin));

                // An inventory holding an item with no item class.
                var inventory = owned.Select(id => new ItemInstance { ItemId = id, ItemClass = "Adventure" }).ToList();
                inventory.Add(new ItemInstance { ItemId = "LooseCoin" });
                var readOnly = new System.Collections.Generic.Dictionary<string, UserDataRecord>();
                // The Admin read-only record is included only when the user was an admin, so the
                // payload preserves the flag either way.
                if (admin)
                    readOnly["Admin"] = new UserDataRecord { Value = "true" };
                m_game.Do(() => users.UpdateLoggedInUserProfile(new GetPlayerCombinedInfoResultPayload { UserInventory = inventory, UserReadOnlyData = readOnly }));
                Assert.Equal(2, updates);
                Assert.Equal(owned, m_game.Do(() => user.AdventuresOwned.ToList()));
            }
            finally
            {
                UserSignals.UserInventoryUpdated.RemoveListener(onUpdate);
            }
        }

        [Fact]
        public void ARotationSurvivesTextUnderADecimalCommaCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma; the text produced under it must still parse back
            // to the same four components.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var converter = new QuaternionToStringConverter();
                var text = converter.ConvertToTarget(new Quaternion(0.5f, -0.25f, 0f, 0.75f), typeof(Quaternion), null);
                var back = (Quaternion)converter.ConvertToSource(text, typeof(string), null);

                // The components are compared exactly, so any change introduced by the round trip
                // through text fails.
                Assert.Equal(new[] { 0.5f, -0.25f, 0f, 0.75f }, new[] { back.x, back.y, back.z, back.w });
            }
            finally
            {
                // Restored so later tests on this thread run under the original culture.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AWorkerReadsTheMethodItSetOnTheRequest()
        {
            // The request is created, changed and read on a thread-pool worker rather than the
            // game loop; nothing here sends it.
            var method = Task.Run(() =>
            {
                var request = new UnityWebRequestWrapper().Create("http://127.0.0.1:10000/devstoreaccount1/none");
                request.Method = "PUT";
                return request.Method;
            }).Result;

            Assert.Equal("PUT", method);
        }

        [Fact]
        public void AnEmptySavedDictionaryEnumeratesAsEmpty()
        {
            var entries = 0;
            // A new dictionary with no entries must enumerate to nothing, without throwing.
            foreach (var entry in new ColorsDictionary())
                entries++;

            Assert.Equal(0, entries);
        }

        [Fact]
        public void TheStoreListsEveryCatalogItemWhateverItsPrices()
        {
            // The store behaviour is made on the loop, and LoadStore runs there too.
            var store = m_game.Do(() => new GameObject("Store").AddComponent<PlayFabStoreTest>());

            m_game.Do(() => store.LoadStore());

            // Each catalog entry must become exactly one store adventure; GemPouch must come out
            // with RealCost 99 and HeartsCost 0.
            Assert.Equal(m_game.Do(() => PlayFabSessionData.Catalog.Count), store.Adventures.Count);
            var gemPouch = store.Adventures.Single(a => a.Id == "GemPouch");
            Assert.Equal(99, gemPouch.RealCost);
            Assert.Equal(0, gemPouch.HeartsCost);
            m_game.Do(() => UnityEngine.Object.Destroy(store.gameObject));
        }

        [Fact]
        public void APanelTakesATextureAssignedBeforeItsFirstFrame()
        {
            // Everything runs inside one Do, so the texture is assigned before any frame runs and
            // before the panel's Start.
            var shown = m_game.Do(() =>
            {
                var panel = new GameObject("Panel");
                panel.AddComponent<RectTransform>().SetWidth(400);
                panel.GetComponent<RectTransform>().SetHeight(200);
                var rawImagePanel = panel.AddComponent<RawImagePanel>();
                var image = new GameObject("Image");
                image.AddComponent<RectTransform>();
                rawImagePanel.rawImage = image.AddComponent<RawImage>();

                var texture = new Texture2D(100, 50, TextureFormat.ARGB32, false);
                rawImagePanel.Texture = texture;
                // The image must show the texture and already match the panel's width of 400,
                // without waiting for a frame.
                var result = rawImagePanel.rawImage.texture == texture && rawImagePanel.rawImage.rectTransform.GetWidth() == 400;
                UnityEngine.Object.Destroy(image);
                UnityEngine.Object.Destroy(panel);
                return result;
            });

            Assert.True(shown);
        }

        [Fact]
        public void RoomImagesNeitherDestroyTheShownTextureNorWriteIntoTheEmptyOne()
        {
            // The files go under the game's data folder; the p: paths below name them relative to
            // it.
            var folder = Path.Combine(m_game.DataFolder, "RoomImages");
            Directory.CreateDirectory(folder);
            foreach (var name in new[] { "hall", "cellar", "stair" })
            {
                // Each of the three files gets the same 24 bytes, with only a few of them set.
                var png = new byte[24];
                png[0] = 0x89; png[1] = (byte)'P'; png[2] = (byte)'N'; png[3] = (byte)'G';
                png[19] = 2; png[23] = 1;
                File.WriteAllBytes(Path.Combine(folder, name + ".png"), png);
            }
            var handler = m_game.Do(() =>
            {
                var room = new GameObject("RoomImage");
                var h = room.AddComponent<AdventureRoomImageHandler>();
                h.rawImage = room.AddComponent<RawImage>();
                h.aspectRatioFitter = room.AddComponent<AspectRatioFitter>();
                return h;
            });
            // Reads the shown texture on the loop thread.
            Func<Texture> shown = () => m_game.Do(() => handler.rawImage.texture);

            // Images load over frames, so each path change below is followed by a wait for the
            // shown texture to change.
            m_game.Do(() => handler.SpritePath = "p:RoomImages/hall.png");
            m_game.Until(() => shown() != null);
            var hall = shown();

            // A resource path while the hall is shown; the next image is set before any frame runs.
            Assert.True(m_game.Do(() =>
            {
                // A missing resource path must not destroy the hall texture that is still shown;
                // the cellar path is set in the same call, so no frame runs in between.
                handler.SpritePath = "r:Rooms/Missing";
                var alive = handler.rawImage.texture != null;
                handler.SpritePath = "p:RoomImages/cellar.png";
                return alive;
            }));
            m_game.Until(() => shown() != hall);

            var cellar = shown();
            // An empty path replaces the cellar with an empty texture; loading the hall and then
            // the stair afterwards must leave that empty texture with no encoded data.
            m_game.Do(() => handler.SpritePath = "");
            m_game.Until(() => shown() != cellar);
            var empty = shown();
            m_game.Do(() => handler.SpritePath = "p:RoomImages/hall.png");
            m_game.Until(() => shown() != empty);
            var second = shown();
            m_game.Do(() => handler.SpritePath = "p:RoomImages/stair.png");
            m_game.Until(() => shown() != second);

            Assert.Null(m_game.Do(() => ((Texture2D)empty).EncodedData));
            m_game.Do(() => UnityEngine.Object.Destroy(handler.gameObject));
        }
    }
}
