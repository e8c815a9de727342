// 關卡的背景音樂: 戰鬥場景 MusicDefinition.m_availableMusic 的索引 (LevelData 以數值儲存)
public enum MusicIndex
{
    MI_00 = 0,
    MI_01,
    MI_02,
    MI_03,
    MI_04,
    MI_05,
    MI_06,
    MI_07,
}
