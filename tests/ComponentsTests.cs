using System.Linq;
using Audio;
using Components;
using DarkTonic.MasterAudio;
using Kernel.HSM;
using Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ComponentsTests
{
    /// <summary>
    /// A two-state machine. A click moves it from Closed to Open, logging "open;" on entry, and a
    /// POINTER_DOUBLE_DOWN event moves it back to Closed.
    /// </summary>
    private class Door : MonoBehaviourFSM
    {
        public string Log = "";

        protected override RootState CreateFsm()
        {
            var fsm = new StateMachineBuilder(name)
                .State("Closed").Event("POINTER_CLICK", s => s.ChangeState("Open")).End()
                .State("Open").Enter(s => Log += "open;")
                    .Event("POINTER_DOUBLE_DOWN", s => s.ChangeState("Closed")).End()
                .Build();
            fsm.Run("Closed");
            return fsm;
        }

        public string Current => FSM?.CurrentState?.Name;
    }

    [Fact]
    public void PointerEventsDriveTheFsmOnlyWhileItRuns()
    {
        PlayerLoop.Reset();
        var door = new GameObject("Door").AddComponent<Door>();

        door.OnPointerClick(null);
        Assert.Equal("Open", door.Current);
        // The second press, one 0.1 s frame after the first, makes the pair a double press.
        door.OnPointerDown(null);
        PlayerLoop.Frame(0.1f);
        door.OnPointerDown(null);
        Assert.Equal("Closed", door.Current);

        // Once the object is inactive, a click no longer reaches the FSM: the log still holds one
        // "open;".
        door.gameObject.SetActive(false);
        door.OnPointerClick(null);
        Assert.Equal("open;", door.Log);
    }

    [Fact]
    public void IdentitiesAreFoundByGroupIdAndIndexWhileEnabled()
    {
        PlayerLoop.Reset();
        Identity Make(string id, int index)
        {
            var go = new GameObject(id);
            // The identity is set while the object is inactive, so its group, id and index are in
            // place when activation makes it findable.
            go.SetActive(false);
            var identity = go.AddComponent<Identity>();
            identity.Set("Entity", id);
            identity.Index = index;
            go.SetActive(true);
            return identity;
        }
        var first = Make("Rack_1", 0);
        var second = Make("Rack_1", 1);
        var shelf = Make("Shelf", 0);

        Assert.Same(second, IdentityManager.GetIdentity("Entity", "Rack_1", 1));
        // The true argument matches the id as a pattern, so "^Sh" finds "Shelf".
        Assert.Same(shelf, IdentityManager.GetIdentity("Entity", "^Sh", 0, true));
        Assert.Equal(new[] { first, second }, IdentityManager.GetIdentities("Entity", "Rack_1").ToArray());

        first.gameObject.SetActive(false);
        // A deactivated identity drops out of lookups. The rest are deactivated so that later
        // tests find no leftovers.
        Assert.Null(IdentityManager.GetIdentity("Entity", "Rack_1", 0));
        second.gameObject.SetActive(false);
        shelf.gameObject.SetActive(false);
    }

    [Fact]
    public void ButtonAndToggleSoundsPlayOnlyWhileEnabled()
    {
        PlayerLoop.Reset();
        MasterAudio.ResetStandIn();
        var go = new GameObject("Button", typeof(Button), typeof(Toggle));
        // The sound names are set before activation, when the components start listening.
        go.SetActive(false);
        go.AddComponent<ButtonEventSounds>()._clickSound = "click";
        go.AddComponent<ToggleEventSounds>()._valueChangedSound = "toggle";
        go.SetActive(true);

        go.GetComponent<Button>().onClick.Invoke();
        go.GetComponent<Toggle>().isOn = true;
        go.SetActive(false);
        go.GetComponent<Button>().onClick.Invoke();

        // Only the two calls made while active played. The click after deactivation added nothing.
        Assert.Equal(new[] { "click", "toggle" }, MasterAudio.SoundsPlayed);
    }
}
