/*
 * Reference-counts requests to block UI input. The first Disable turns off navigation events and
 * every enabled PointerInputModule on the current EventSystem, remembering those modules. The
 * release that brings the count back to zero re-enables them and navigation. Setting Enabled to a
 * new value maps to one Disable or Enable call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDisableInput {

    private static List<PointerInputModule> disabled = new List<PointerInputModule>();

    private static int disableCount = 0;
    public static bool _enabled = true;

    public static bool Enabled {
        get { return _enabled; }
        set {
            if (value != _enabled ) {
                Enable(value);
            }
        
            _enabled = value;
        }
    }

    public static void Disable()
    {
        // Post-increment: only the call that moves the count from 0 to 1 applies the block.
        if (disableCount++ == 0)
            UpdateState(false);
    }

    public static void Enable(bool enable)
    {
        if (!enable)
        {
            Disable();
            return;
        }
        // Only the release that returns the count to 0 restores input; a count pushed below zero
        // never reaches this branch.
        if (--disableCount == 0)
        {
            UpdateState(true);
            if (disableCount > 0)
                Debug.LogWarning("Warning UIDisableInput.Enable called more than Disable");
        }
    }

    private static void UpdateState(bool enabled)
    {
        // Modules turned off by the previous block are re-enabled and forgotten first, skipping
        // any that were destroyed.
        for (int i = 0; i < disabled.Count; i++)
        {
            if (disabled[i])
                disabled[i].enabled = true;
        }

        disabled.Clear();

        EventSystem eventSystem = EventSystem.current;
        if (eventSystem == null)
            return;

        eventSystem.sendNavigationEvents = enabled;

        if (!enabled)
        {
            PointerInputModule[] modules = eventSystem.GetComponents<PointerInputModule>();

            if (modules != null)
            {
                for (int i = 0; i < modules.Length; i++)
                {
                    PointerInputModule module = modules[i];
                    if (module.enabled)
                    {
                        module.enabled = false;
                        disabled.Add(module);
                    }
                }
            }

            // Cycling the EventSystem's enabled flag runs its disable and enable handling with the
            // pointer modules now off.
            eventSystem.enabled = false;
            eventSystem.enabled = true;
        }
    }
}
