using System.Collections.Generic;
using System.Linq;
using Dalamud.Bindings.ImGui;
using Dalamud.Game.Text;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Plugin.SelfTest;
using IxroTra.Code;
using IxroTra.Util;

namespace IxroTra.SelfTests;

/// <summary>
/// Notification sound selection: for a message arriving on a tab that is NOT currently active, a
/// matching tab with <see cref="Tab.EnableNotificationSound"/> returns that tab's
/// <see cref="Tab.NotificationSoundId"/> — even when the active tab is listed FIRST, proving the
/// active-tab identity filter (not ordering) is doing the work. Also covers the <c>PlaySounds</c>
/// master switch, the first-match-wins order and tabs whose channels don't match. Pure — no audio
/// plays and no tabs are found or mutated.
/// </summary>
internal sealed class NotificationSoundSelectStep : ISelfTestStep {
    /// <summary>No loc key — developer-machine diagnostic, matching the other self-test steps.</summary>
    public string Name => "IxroTra - Notification sound selection";

    public SelfTestStepResult RunStep() {
        var message = Message.FakeMessage(
            ChunkUtil.ToChunks(new SeStringBuilder().AddText("probe").Build(), ChunkSource.Content, ChatType.Say).ToList(),
            new ChatCode(XivChatType.Say, XivChatRelationKind.None, XivChatRelationKind.None));
        var active = MakeSayTab(enableSound: true, soundId: 1);
        var other = MakeSayTab(enableSound: true, soundId: 7);

        // Non-active matching tab wins, even with the ACTIVE tab listed first (identity filter regression net).
        var picked = MessageManager.TestSelectNotificationSoundForSelfTest([active, other], active, message, true);
        if (picked != 7) {
            ImGui.Text($"Expected sound 7 from inactive tab, got {picked?.ToString() ?? "null"}");
            return SelfTestStepResult.Fail;
        }

        // First matching tab in list order wins.
        var third = MakeSayTab(enableSound: true, soundId: 9);
        picked = MessageManager.TestSelectNotificationSoundForSelfTest([active, other, third], active, message, true);
        if (picked != 7) {
            ImGui.Text($"First-match guard broken: expected 7, got {picked?.ToString() ?? "null"}");
            return SelfTestStepResult.Fail;
        }

        // PlaySounds master switch turns everything off.
        picked = MessageManager.TestSelectNotificationSoundForSelfTest([active, other], active, message, false);
        if (picked.HasValue) {
            ImGui.Text($"PlaySounds=false must return null, got {picked}");
            return SelfTestStepResult.Fail;
        }

        // A tab whose channels don't match the message contributes nothing.
        var silent = new Tab { EnableNotificationSound = true, NotificationSoundId = 7 };
        picked = MessageManager.TestSelectNotificationSoundForSelfTest([active, silent], active, message, true);
        if (picked.HasValue) {
            ImGui.Text($"Non-matching tab must not pick a sound, got {picked}");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    // Every source on both sides of Say: matches exactly what a fake Say message can match,
    // regardless of the Tab default channel set.
    private static Tab MakeSayTab(bool enableSound, uint soundId) {
        return new Tab {
            Name = "selftest-sound",
            SelectedChannels = new Dictionary<ChatType, (ChatSource, ChatSource)> {
                [ChatType.Say] = (ChatSource.LocalPlayer | ChatSource.PartyMember | ChatSource.AllianceMember
                                  | ChatSource.OtherPlayer | ChatSource.EngagedEnemy | ChatSource.UnengagedEnemy
                                  | ChatSource.FriendlyNpc | ChatSource.PetOrCompanion | ChatSource.PetOrCompanionParty
                                  | ChatSource.PetOrCompanionAlliance | ChatSource.PetOrCompanionOther,
                    ChatSource.LocalPlayer | ChatSource.PartyMember | ChatSource.AllianceMember
                                    | ChatSource.OtherPlayer | ChatSource.EngagedEnemy | ChatSource.UnengagedEnemy
                                    | ChatSource.FriendlyNpc | ChatSource.PetOrCompanion | ChatSource.PetOrCompanionParty
                                    | ChatSource.PetOrCompanionAlliance | ChatSource.PetOrCompanionOther),
            },
            EnableNotificationSound = enableSound,
            NotificationSoundId = soundId,
        };
    }

    public void CleanUp() {
        // Nothing to tear down: no audio played, no tab state mutated.
    }
}
