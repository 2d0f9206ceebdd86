public class PlayerAccountTitleDataDivision
{
	public int Prize;
	public int XP;
	public int VideoLockCount;
	public int VideoLockCountPerTeam;
	public int VTD;
}
