using System.Collections.Generic;

public class FoundationTests
{
    // 同一種子的戰鬥亂數必須重現同一序列 (戰鬥重播與伺服器掉寶依賴它)
    [Fact]
    public void SeededRandomRepeatsItsSequence()
    {
        var a = new MyRandom(1234);
        var b = new MyRandom(1234);
        for (int i = 0; i < 16; ++i)
            Assert.Equal(a.Next(), b.Next());
    }

    // 邀請碼 (Sprite_Invitation) 依玩家編號而定, 不同玩家不會相同
    [Fact]
    public void InviteCodesAreStableAndDistinct()
    {
        var seen = new HashSet<string>();
        for (int id = 1; id <= 2000; ++id)
        {
            Assert.Equal(MyHash.HashIntToString(id), MyHash.HashIntToString(id));
            Assert.True(seen.Add(MyHash.HashIntToString(id)));
            Assert.True(MyHash.HashIntToInt(id) >= 0);
        }
    }
}
