#!/usr/bin/env bash
# Stand-in host (not the real one): a tour of its commands, each step with what to look for in the
# output. Run from the checkout: bash stubs/Host/tour.sh
set -euo pipefail
dir=$(mktemp -d)
# Two tabs that show Say; the second plays the chat sound effect <se.5> for a line it takes while
# another tab is active. (A tab's sound is set in the config file; the settings have no control for it.)
cat > "$dir/IxroTra.json" <<'JSON'
{
  "$type": "IxroTra.Configuration, IxroTra", "FirstRunCompleted": true,
  "Tabs": [
    { "$type": "IxroTra.Tab, IxroTra", "Name": "General", "SelectedChannels": { "Say": { "Item1": 4094, "Item2": 4094 } } },
    { "$type": "IxroTra.Tab, IxroTra", "Name": "Chimes", "SelectedChannels": { "Say": { "Item1": 4094, "Item2": 4094 } },
      "EnableNotificationSound": true, "NotificationSoundId": 5 }
  ]
}
JSON
dotnet run --project "$(dirname "$0")" -- "$dir" <<'HOST'
frame 2
# The host's button for the main window hides it (the dump shows no main window), then shows it.
open main
frame
dump
open main
frame
dump
# The host's button for the settings opens them.
open config
frame
# Window > Hide in battle on: in combat the main window goes (only the settings are dumped), after it it comes back.
click ##tab-window
frame
click ##hc-sw-2861185407
frame
condition InCombat on
frame
dump
condition InCombat off
frame
dump
# A tell that could not be delivered: "notification: Warning: Your tell to Jane Doe could not be delivered."
logmessage 3832 Jane Doe
# Honorific loads with API 3.1 and a title: the main window's header shows «Sky Pirate», About > Honorific "Detected".
honorific 3.1 Sky Pirate
click ##tab-about
frame 2
dump
# A link button: "link: https://git.example/dev/IxroTra".
click Source code
frame
# Chat > Command help position: Left; then /tell written (no Enter) shows the command help panel.
click ##tab-chat
frame
click ##telrotro-section-3270427999
frame
click ##hc-ec-4025168536
frame
click Left
frame
write ##telrotro-input /tell
frame 2
dump
# Two lines sent, then Up brings back the last one into the input.
type ##telrotro-input first line
frame
type ##telrotro-input second line
frame
key UP
frame
key
dump
# Data & Privacy > Keep messages for (days): 90.
click ##tab-data-privacy
frame
type ##hc-si-2664496771 90
frame
dump
# A Say line reaches the inactive tab Chimes, which plays its sound: "sound: se.5".
chat Say Someone: hello
frame
quit
HOST
