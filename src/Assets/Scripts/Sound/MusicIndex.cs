// 關卡的背景音樂: 戰鬥場景 MusicDefinition.m_availableMusic 的索引 (LevelData 以數值儲存)
public enum MusicIndex
{
}
