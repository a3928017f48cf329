/*
 * Holds a chapter's title and its ordered stage list.
 */
using System.Collections.Generic;

public class ChapterInfo {
	public string title;
	public List<StageInfo> stageInfoList;
}
