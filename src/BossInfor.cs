using System;
using Newtonsoft.Json;

// The boss event record that the operator writes to the database and every client reads back.
// An event can be joined between mStartDate and mEndDate while isRoomAvailable is set; an ended
// or cancelled event is written as an empty record with isEnded set.
public class BossInfor
{
    public int id;
    public bool isRoomAvailable;
    public string mEventName;
    public string mBossName;
    public string mBossLevel;
    public string mBossMaxHP;
    public DateTime mStartDate;
    public DateTime mEndDate;
    public bool isEnded;

    public BossInfor()
    {
    }

    public BossInfor(int id, bool isRoomAvailable, string eventName, string bossName, string bossLevel, string bossMaxHP, DateTime startDate, DateTime endDate, bool isEnded)
    {
        this.id = id;
        this.isRoomAvailable = isRoomAvailable;
        mEventName = eventName;
        mBossName = bossName;
        mBossLevel = bossLevel;
        mBossMaxHP = bossMaxHP;
        mStartDate = startDate;
        mEndDate = endDate;
        this.isEnded = isEnded;
    }

    public static BossInfor FromJsonString(string json)
    {
        return JsonConvert.DeserializeObject<BossInfor>(json);
    }
}
