/*
 * Builds the menu-side scenes and registers the prefabs they load. RegisterMenu binds three scene
 * names to builders and registers a menu model and a default avatar for each CharacterClassType
 * name, plus three Notice row prefabs. BuildCreateCharacter gives its switch and confirm buttons
 * shared references to one class label, one avatar array and one name input. BuildMainMenu
 * assembles hidden forms through MenuForm, which pairs each form with the component that closes
 * it. It wires the delete, gift code, Google conflict, banner and chat pieces by handing
 * components the objects they act on. BuildNotice loads the registered row prefabs back into
 * NoticeScene.
 */
using System;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The menu scenes: character creation, the main menu (character slots and models, forms,
    /// delete, gift code, Google sign-in with its conflict dialog, banner, mail badge, chat) and
    /// the inbox (Notice) with its row prefabs; the menu's character models and default skins.
    /// </summary>
    public static partial class Scenes
    {
        static void RegisterMenu()
        {
            Engine.RegisterScene("CreateCharacter", BuildCreateCharacter);
            Engine.RegisterScene("MainMenu", BuildMainMenu);
            Engine.RegisterScene("Notice", BuildNotice);
            // Keys are lowercased enum names, so WARRIOR gives "Prefabs/CharacterMainMenu/warrior"
            // and "Avatars/default-warrior". Because key is declared inside the loop, each lambda
            // keeps its own value.
            foreach (string name in Enum.GetNames(typeof(CharacterClassType)))
            {
                string key = name.ToLower();
                Resources.Register("Prefabs/CharacterMainMenu/" + key, () => { GameObject go = Go(key); go.Add<SkinnedMeshRenderer>(); go.Add<PlayerAvatarLoader>(); return go; });
                Resources.Register("Avatars/default-" + key, () => new Texture { name = "default-" + key });
            }
            Resources.Register("Prefabs/Notice/Message", () =>
            {
                GameObject row = Go("Message");
                // The content label sits under a child named "Tween", one level deeper than the
                // title and time labels.
                Label(row, "lb-title"); Label(row, "lb-time"); Label(Go("Tween", row), "lb-content");
                return row;
            });
            Resources.Register("Prefabs/Notice/Gift", () =>
            {
                GameObject row = Go("Gift");
                Clickable<NoticeReceiveGiftBtn>(row, "btn-receive");
                Label(row, "lb-title"); Label(row, "lb-time"); Sprite(row, "gift"); Label(row, "lb-gift-count");
                return row;
            });
            Resources.Register("Prefabs/Notice/FriendRequest", () =>
            {
                GameObject row = Go("FriendRequest");
                Label(row, "lb-title");
                foreach (string button in new[] { "btn-accept", "btn-decline", "btn-check-info" }) Clickable<NoticeFriendActionBtn>(row, button);
                return row;
            });
        }

        static void BuildCreateCharacter()
        {
            GameObject root = Go("UI Root");
            UIInput name = Input(root, "input-name");
            // The lowercased current class serves as the localization key for the class label and
            // as the suffix matched against each avatar below.
            string current = CreateCharacterLogic.CurrentCharacterType.ToString().ToLower();
            UILabel className = Label(root, "lb-class", Localization.Get(current));
            string[] classes = Enum.GetNames(typeof(CharacterClassType));
            GameObject[] avatars = new GameObject[classes.Length];
            for (int i = 0; i < classes.Length; i++)
            {
                string key = classes[i].ToLower();
                avatars[i] = Sprite(root, "avatar-" + key, "avatar/avatar-" + key).gameObject;
                // Only the avatar whose key equals the current class starts active; with WITCH
                // current, only avatar-witch is shown.
                avatars[i].SetActive(key == current);
            }
            // Both direction buttons hold the same label and the same avatar array, so either one
            // acts on the shared objects; m_btnName tells them apart.
            foreach (string direction in new[] { "prev", "next" })
            {
                SwitchCharacterBtn button = Clickable<SwitchCharacterBtn>(root, "btn-" + direction);
                button.m_btnName = direction;
                button.m_CharacterNameLabel = className;
                button.m_CharacterAvatar = avatars;
            }
            DefaultCharacterStat stat = Go("Stat", root).Add<DefaultCharacterStat>();
            stat.m_StatLabel = Label(stat.gameObject, "lb-stat");
            stat.m_DescriptionLabel = Label(stat.gameObject, "lb-description");
            foreach (string action in new[] { "ok", "back" })
            {
                CreateCharacterConfirmBtn button = Clickable<CreateCharacterConfirmBtn>(root, "btn-" + action);
                button.m_BtnName = action;
                button.m_CharacterName = name;
            }
        }

        /// <summary>A closed form with its title and close button; the closer (its own, unless given) hides it.</summary>
        static GameObject MenuForm(GameObject parent, string name, string title, MainMenuSettingBtn closer = null)
        {
            GameObject form = Go(name, parent, false);
            if (title != null) Label(form, "lb-title", title);
            // A MainMenuSettingBtn is added to the form itself only when no closer is given. A
            // passed closer, such as btn-setting, stays on its own object and is just pointed at
            // the form.
            closer = closer ?? form.Add<MainMenuSettingBtn>();
            closer.m_Form = form;
            Button(form, "btn-close", closer, "Exit");
            return form;
        }

        static void BuildMainMenu()
        {
            // Character models go under a separate Characters root outside the UI Root, with one
            // Slot object per button.
            GameObject models = Go("Characters");
            GameObject root = Go("UI Root");
            MainMenu menu = root.Add<MainMenu>();
            menu.m_ParentCharacterBtns = Go("Slots", root);
            menu.m_CharacterSlot = new GameObject[3];
            // i runs 1 to 3 for the names (characterBtn1, btn1, Slot1), while m_CharacterSlot is
            // indexed i - 1, that is 0 to 2.
            for (int i = 1; i <= 3; i++)
            {
                UIToggle slot = Clickable<UIToggle>(menu.m_ParentCharacterBtns, "characterBtn" + i);
                // All three toggles share NGUI toggle group 1, so turning one on turns the others
                // off.
                slot.group = 1;
                slot.gameObject.Add<MainMenuToggleBtn>().userData = "btn" + i;
                Label(slot.gameObject, "Label");
                Sprite(slot.gameObject, "plus", "plus");
                menu.m_CharacterSlot[i - 1] = Go("Slot" + i, models);
            }
            Button(root, "btn-story", menu, "OnClickBtnStory");
            MenuForm(root, "SettingForm", "Settings", Clickable<MainMenuSettingBtn>(root, "btn-setting"));
            menu.m_SignIn = Button(root, "btn-signin", menu, "OnClickBtnSignIn").gameObject;
            menu.m_SignUp = Button(root, "btn-signup", menu, "OnClickBtnSignUp").gameObject;
            menu.m_LoginForm = MenuForm(root, "SignInForm", "Sign in");
            menu.m_SignUpForm = MenuForm(root, "SignUpForm", "Sign up");
            menu.m_MailNotification = Sprite(Sprite(root, "Mail", "mail").gameObject, "noti", "badge").gameObject;

            Button(root, "btn-giftcode", menu, "OnClickBtnGiftCode");
            menu.m_GiftCodeForm = MenuForm(root, "GiftCodeForm", "Gift code");
            // The confirm button and code input live inside the gift code form. The reward form is
            // a separate sibling under the root, with its own GiftCodeForm and close button.
            GiftCodeConfirmBtn confirm = Clickable<GiftCodeConfirmBtn>(menu.m_GiftCodeForm, "btn-confirm");
            confirm.m_InputGiftCode = Input(menu.m_GiftCodeForm, "input-code");
            confirm.m_RewardObj = MenuForm(root, "GiftCodeReward", "Reward");
            confirm.m_RewardObj.Add<GiftCodeForm>().m_RewardLabel = Label(confirm.m_RewardObj, "lb-reward");

            GameObject deleteForm = Go("DeleteForm", root, false);
            UILabel question = Label(deleteForm, "lb-question");
            UIInput password = Input(deleteForm, "input-pass");
            // btn-delete sits on the root, while confirm and cancel sit in the hidden delete form;
            // deleteNames must keep the same order as this array.
            MainMenuDeleteBtn[] deletes = { Clickable<MainMenuDeleteBtn>(root, "btn-delete"), Clickable<MainMenuDeleteBtn>(deleteForm, "btn-confirm"), Clickable<MainMenuDeleteBtn>(deleteForm, "btn-cancel") };
            string[] deleteNames = { "delete", "confirm", "cancel" };
            for (int i = 0; i < 3; i++)
            {
                deletes[i].m_btnName = deleteNames[i];
                deletes[i].m_DeleteForm = deleteForm;
                deletes[i].m_InputPass = password;
                deletes[i].m_LabelQuestion = question;
                // Every button, the first included, gets the root btn-delete object, so confirm
                // and cancel can reach it.
                deletes[i].m_DeleteBtn = deletes[0].gameObject;
            }

            GameObject conflict = Go("ConflictForm", root, false);
            MainMenuConflictPopulateData data = conflict.Add<MainMenuConflictPopulateData>();
            data.m_localLabel = Label(conflict, "lb-local");
            data.m_serverLabel = Label(conflict, "lb-server");
            Button(conflict, "btn-local", data, "OnChooseLocal");
            Button(conflict, "btn-server", data, "OnChooseServer");
            UIButton google = Clickable<UIButton>(root, "btn-google");
            menu.m_lbGoogle = Label(google.gameObject, "Label", Localization.Get("Connect"));
            // The delegate targets OnClickBtnGoogle on the menu and is built with the label's
            // object and the hidden conflict form.
            google.onClick.Add(new EventDelegate(menu, "OnClickBtnGoogle", menu.m_lbGoogle.gameObject, conflict));

            MainMenuBanner banner = Clickable<MainMenuBanner>(root, "Banner");
            banner.gameObject.Add<UITexture>();
            Button(banner.gameObject, "btn-close", banner, "CloseBanner");
            UIToggle notToday = Clickable<UIToggle>(banner.gameObject, "toggle-not-today");
            notToday.onChange.Add(new EventDelegate(banner, "OnNotShowClick", notToday.gameObject));
            Label(notToday.gameObject, "Label", "Not today");

            // A null title skips the lb-title label. btn-chat is the closer, and the chat form
            // gets a UITextList writing to its Log label, which ChatPanel is given.
            GameObject chat = MenuForm(root, "ChatPanel", null, Clickable<MainMenuSettingBtn>(root, "btn-chat"));
            UITextList log = chat.Add<UITextList>();
            log.textLabel = Label(chat, "Log");
            chat.Add<ChatPanel>().textList = log;
        }

        static void BuildNotice()
        {
            GameObject root = Go("UI Root");
            NoticeScene notice = root.Add<NoticeScene>();
            string[] lists = { "Messages", "Gifts", "Friends" }, tabs = { "btn-message", "btn-gift", "btn-friend" };
            GameObject[] tables = new GameObject[3], badges = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                UIButton tab = Clickable<UIButton>(root, tabs[i]);
                // Every tab click also calls ResetScroll on the scene, built with that tab's
                // object.
                tab.onClick.Add(new EventDelegate(notice, "ResetScroll", tab.gameObject));
                // Only the gift and friend tabs get a noti badge, so badges[0] stays null and the
                // message tab has none.
                if (i > 0) badges[i] = Sprite(tab.gameObject, "noti", "badge").gameObject;
                tables[i] = Go("Table", Go(lists[i], root).Add<UIScrollView>().gameObject);
                // sorted = false keeps rows in child order instead of having UITable sort them by
                // name.
                tables[i].Add<UITable>().sorted = false;
            }
            notice.m_MessageParent = tables[0];
            notice.m_GiftParent = tables[1];
            notice.m_FriendParent = tables[2];
            notice.m_GiftNoti = badges[1];
            notice.m_FriendNoti = badges[2];
            // These casts rely on the row prefabs registered in RegisterMenu; a path that yields a
            // non-null object other than a GameObject throws here.
            notice.m_MessagePrefab = (GameObject)Resources.Load("Prefabs/Notice/Message");
            notice.m_GiftPrefab = (GameObject)Resources.Load("Prefabs/Notice/Gift");
            notice.m_FriendPrefab = (GameObject)Resources.Load("Prefabs/Notice/FriendRequest");
        }
    }
}
