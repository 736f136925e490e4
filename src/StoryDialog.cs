using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The story dialogs by number. Dialog n is the text asset "StoryDialog/&lt;n&gt;" in Resources, one
/// step a line: "&lt;CharImage&gt;&lt;TAB&gt;&lt;CharPos&gt;&lt;TAB&gt;key|key...", e.g.
/// "Princess	Left	story1_1|story1_2"; each key is a text of Lang. A dialog with no asset has no
/// steps.
/// </summary>
public static class StoryDialog
{
    public static List<StoryDialogStepVO> Get(int index)
    {
        List<StoryDialogStepVO> list = new List<StoryDialogStepVO>();
        TextAsset asset = Resources.Load("StoryDialog/" + index) as TextAsset;
        if (asset == null)
        {
            return list;
        }
        foreach (string line in asset.text.Split('\n'))
        {
            string[] parts = line.TrimEnd('\r').Split('\t');
            if (parts.Length < 3)
            {
                continue;
            }
            StoryDialogStepVO vo = new StoryDialogStepVO();
            vo.charImage = (UIStoryDialogView.CharImage)Enum.Parse(typeof(UIStoryDialogView.CharImage), parts[0]);
            vo.charPos = (UIStoryDialogView.CharPos)Enum.Parse(typeof(UIStoryDialogView.CharPos), parts[1]);
            vo.dialogList = parts[2].Split('|');
            for (int i = 0; i < vo.dialogList.Length; i++)
            {
                vo.dialogList[i] = Lang.Get(vo.dialogList[i]);
            }
            list.Add(vo);
        }
        return list;
    }
}
