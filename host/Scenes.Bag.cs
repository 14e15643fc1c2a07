/*
 * Registers the bag, payment and box-goods scenes and the prefabs they load. Each builder creates
 * the objects and fills the public fields of the game's script (labels, sprites, grids, buttons).
 * BoxGoodsTry links a typed JSON good and a Show button to BoxGoodView.SetGood, then writes the
 * arrow it produced as text.
 */
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The bag (Personal: slots, the bag buttons, the force panel, back), the Payment screen, and
    /// BoxGoods, a host-only screen that runs BoxGoodView.SetGood on a typed good.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Private, yet run by GameHost.Boot, which calls every parameterless Register method
        /// through reflection.
        /// </summary>
        static void RegisterBag()
        {
            Engine.RegisterScene("Personal", Personal);
            Engine.RegisterScene("Payment", Payment);
            Engine.RegisterScene("BoxGoods", BoxGoods);
            Resources.Register("Prefabs/UI/ItemSlot", () =>
            {
                ItemSlotView slot = Go("ItemSlot").Add<ItemSlotView>();
                // The collider makes the slot clickable. The UIToggle makes a selected slot print
                // as "selected" in the screen text.
                slot.gameObject.Add<BoxCollider>();
                slot.gameObject.Add<UIToggle>();
                slot.m_Bg = Sprite(slot.gameObject, "Bg");
                slot.m_Icon = Sprite(slot.gameObject, "Icon");
                slot.m_LbAmount = Label(slot.gameObject, "Amount");
                // The sprite name is set so the equipped marker appears in the screen text, which
                // skips sprites with empty names.
                slot.m_Equipped = Sprite(slot.gameObject, "Equipped", "Layout/icon-equipped").gameObject;
                return slot.gameObject;
            });
            // A payment row is just a label.
            Resources.Register("Prefabs/UI/PaymentItem", () => Go("PaymentItem").Add<UILabel>().gameObject);
        }

        static void Personal()
        {
            GameObject root = Go("UI Root");
            BagSys bag = Go("Bag", root).Add<BagSys>();
            bag.m_SlotPrefab = (GameObject)Resources.Load("Prefabs/UI/ItemSlot");
            bag.m_Grid = Go("Grid", bag.gameObject).Add<UIGrid>();
            bag.m_LbSlots = Label(bag.gameObject, "Slots");
            bag.m_LbGold = Label(bag.gameObject, "Gold");
            bag.m_LbInfo = Label(bag.gameObject, "Info");
            // Each button carries its name in m_btnName. The UIButton lets the screen text report
            // "disabled" when the button is turned off.
            foreach (string name in new[] { "info", "equip", "sell", "upgrade", "buy-slot" })
            {
                BagButton button = Clickable<BagButton>(bag.gameObject, name);
                button.m_btnName = name;
                button.gameObject.Add<UIButton>();
            }

            ForcePanel force = Go("Force", root).Add<ForcePanel>();
            // The force panel starts inactive.
            force.m_Panel = Go("Panel", force.gameObject, false);
            force.m_Icon = Sprite(force.m_Panel, "Icon");
            force.m_LbName = Label(force.m_Panel, "Name");
            force.m_LbLevel = Label(force.m_Panel, "Level");
            force.m_LbValue = Label(force.m_Panel, "Value");
            force.m_LbCost = Label(force.m_Panel, "Cost");
            Clickable<PersonalBackButton>(root, "Back");
        }

        static void Payment()
        {
            GameObject root = Go("UI Root");
            PaymentScene payment = Go("Payment", root).Add<PaymentScene>();
            payment.m_Grid = Go("Grid", payment.gameObject).Add<UIGrid>();
            payment.m_ItemPrefab = (GameObject)Resources.Load("Prefabs/UI/PaymentItem");
            Clickable<PersonalBackButton>(root, "Back");
        }

        /// <summary>Nothing in the game calls BoxGoodView.SetGood (the shop screen is not part of this code).</summary>
        static void BoxGoods()
        {
            BoxGoodsTry box = Go("BoxGoods").Add<BoxGoodsTry>();
            // The input gets a child label, and Show reads the input's value.
            box.m_Good = Input(box.gameObject, "Good");
            box.m_View = Go("View", box.gameObject).Add<BoxGoodView>();
            box.m_View.m_Bg = Sprite(box.m_View.gameObject, "Bg");
            box.m_View.m_Icon = Sprite(box.m_View.gameObject, "Icon");
            box.m_View.m_Arrow = Sprite(box.m_View.gameObject, "Arrow", "Layout/arrow");
            box.m_View.m_LbChange = Label(box.m_View.gameObject, "Change");
            box.m_Readout = Label(box.gameObject, "ArrowShows");
            // The click calls Show on this object by name.
            Button(box.gameObject, "Show", box, "Show");
        }
    }

    /// <summary>Host-only: shows the typed good with BoxGoodView, and its arrow as text (up/down, cyan/red).</summary>
    public class BoxGoodsTry : MonoBehaviour
    {
        public UIInput m_Good;
        public BoxGoodView m_View;
        public UILabel m_Readout;

        void Start() { Global.DestroyLoadingImmediate = true; }

        public void Show()
        {
            // The typed text is parsed as JSON before SetGood receives it.
            m_View.SetGood(new JSONObject(m_Good.value));
            UISprite arrow = m_View.m_Arrow;
            // Empty while the arrow is inactive. An unflipped arrow reads "up", a flipped one
            // "down". Only exactly Color.cyan reads "cyan", and any other colour reads "red", so a
            // flipped cyan arrow gives "down cyan".
            m_Readout.text = !arrow.gameObject.activeSelf ? string.Empty
                : (arrow.flip == UISprite.Flip.Nothing ? "up " : "down ") + (arrow.color == Color.cyan ? "cyan" : "red");
        }
    }
}
