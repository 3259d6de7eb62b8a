/*
 * IMGUI page of the Facebook SDK example menu. It sends a Canvas payment request for a product
 * string typed into a text field and routes the reply to the inherited result handler.
 */
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class Pay : MenuBase
    {
        /// <summary>
        /// Starts empty and is written by the text field through ref, so the typed value survives
        /// between GUI passes.
        /// </summary>
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // Requests a quantity of one with the action "purchaseitem" and passes null for every
            // remaining optional argument.
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1,
                null,
                null,
                null,
                null,
                null,
                this.HandleResult);
        }
    }
}
