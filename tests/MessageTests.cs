using UnityEngine;
using Xunit;
using static Run;

public class MessageTests
{
    static tk2dTextMesh Mesh(string name) { return Obj(name).GetComponent<tk2dTextMesh>(); }

    [Fact]
    public void MessagesComeFromThePoolDriftUpFadeAndGo()
    {
        Run run = Run.InRound();
        // The two taunts are dialogue lines from the first meshes of the pool.
        Assert.True(Shown("BonusText0") && Shown("BonusText1") && !Shown("BonusText2"));
        Assert.Equal(Color.white.r, Mesh("BonusText0").color.r);
        float y = Obj("BonusText0").transform.position.y;
        run.Cmd("wait 1.5");
        Assert.True(Obj("BonusText0").transform.position.y > y + 1f);
        Assert.Equal(1f, Mesh("BonusText0").color.a);
        run.Cmd("wait 0.8");
        Assert.True(Mesh("BonusText0").color.a < 1f);
        run.Cmd("wait 0.2");
        Assert.False(Shown("BonusText0"));

        // A strike word takes the next mesh of the pool, in the basic colour.
        GameMaster.GM.SetP1TryingToGrab(false);
        run.Cmd("hit P1RightHand P2Torso 40\nwait 0.1");
        Assert.True(Shown("BonusText2"));
        Assert.Contains(Mesh("BonusText2").text, new[] { "POW!", "SMACK!", "KAPOW!", "CRUNCH!", "BANG!", "KABOOM!", "SPLATT!", "THWACK!", "THUNK!", "ZOINK!", "WHACK!", "WHAMM!", "ZAP!", "KLONK!", "BOOM!", "THUBB!", "KABLAAM!" });

        // A second handler waking goes, and the first one keeps placing messages.
        BonusMessageHandler first = BonusMessageHandler.BMH;
        GameObject copy = new GameObject("SecondHandler");
        copy.SetActive(false);
        copy.AddComponent<BonusMessageHandler>().BonusTextMeshes = new[] { new GameObject("SecondText").AddComponent<tk2dTextMesh>() };
        copy.SetActive(true);
        run.Cmd("wait 0.1");
        Assert.True(BonusMessageHandler.BMH == first && first != null);
        BonusMessageHandler.BMH.PlaceNewDialogueMessage("HELLO", Vector3.zero);
        run.Cmd("wait 0.1");
        Assert.Equal("HELLO", Mesh("BonusText3").text);
        Assert.True(Shown("BonusText3"));
    }

    [Fact]
    public void AReusedMeshPopsAndKeepsTheSizeAskedFor()
    {
        Run run = Run.AtMenu();
        run.Cmd("click GameMaster.StartGameP1\nwait 1.17");
        // A taunt is shown at 0.8 size; the pop starts above it and eases back to it.
        Assert.True(Obj("BonusText0").transform.localScale.x > 0.85f);
        run.Cmd("wait 0.4");
        Assert.Equal(0.8f, Obj("BonusText0").transform.localScale.x, 3);
        // Strike words later the pool comes back to that mesh, now at full size.
        string taunt = Mesh("BonusText0").text;
        for (int i = 0; i < 10 && Mesh("BonusText0").text == taunt; i++)
        {
            GameMaster.GM.SetP1TryingToGrab(false);
            run.Cmd("hit P1RightHand P2Torso 40\nwait 0.4");
        }
        Assert.NotEqual(taunt, Mesh("BonusText0").text);
        Assert.Equal(1f, Obj("BonusText0").transform.localScale.x, 3);
    }
}
