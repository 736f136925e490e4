/*
 * Plays a scripted story dialog. It is a list of steps, each with a character image, a side and
 * several text lines. Open(voList, callback) resets both indices and calls ShowNextDialog, which
 * walks the steps line by line. Each line runs the SetDialogAndImage coroutine, which slides
 * portraits, pops the panel, shows the text, advances dialogIndex and re-enables the next button.
 * When the steps run out, SetOutImages slides the portraits off and OnAllDialogOver clears state,
 * calls the callback with null and closes the view. leftCharImage and rightCharImage track which
 * portrait holds each side.
 */
using System.Collections;
using UnityEngine;

public class UIStoryDialogView : UIContainer
{
	public enum CharImage
    {
        Princess = 0,
        Swordman = 1,
        Archer = 2,
        Lancer = 3,
    }
     
    public enum CharPos
    {
        Left = 0,
        Right = 1,
    }
       
	public UIStoryDialogCharImage ImagePrincess;
	public UIStoryDialogCharImage ImageSwordman;
	public UIStoryDialogCharImage ImageArcher;
	public UIStoryDialogCharImage ImageLancer;
	public GameObject nextObject;
   
    public GameObject dialogPannel;
    public UILabel dialogText;
    
    /// <summary>
    /// Portraits rest off-screen at x=±1000 and on-screen at x=±360, all at y=-399.
    /// </summary>
    Vector3 leftOutPos = new Vector3(-1000, -399, 0);
    Vector3 leftInPos = new Vector3(-360, -399, 0);
    
    Vector3 rightOutPos = new Vector3(1000, -399, 0);
    Vector3 rightInPos = new Vector3(360, -399, 0);

    public GUIController.OnOverDelegate onDialogOver = null;

    /// <summary>
    /// Playback cursor: stepIndex picks the step and dialogIndex the line within it.
    /// </summary>
    System.Collections.Generic.List<StoryDialogStepVO> stepVoList;
    int stepIndex = 0;
    StoryDialogStepVO curDialogStepVo;
    int dialogIndex = 0;
    System.Collections.Generic.List<string> dialogList;
    
    UIStoryDialogCharImage leftCharImage = null;
    UIStoryDialogCharImage rightCharImage = null;
	
	void Awake()
	{
		Init();		
	}	

	public override void Init()
	{
		base.Init();
		AddButtonMessage(nextObject, "OnNextClicked");
	}
   
    void OnNextClicked()
    {
        ShowNextDialog();
    }

	/// <summary>
	/// This override only hides the portraits, panel and text; playback starts from the list-taking
	/// overload.
	/// </summary>
	public override void Open()
	{
		base.Open();
        ImagePrincess.Active = false;
        ImageSwordman.Active = false;
        ImageArcher.Active = false;
        ImageLancer.Active = false;
        dialogPannel.SetActive(false);
        dialogText.gameObject.SetActive(false);
	}
	
	public override void Closed()
	{
		base.Closed();
		GUIController.Instance.OnStoryDialogClose();
	}

   public void Open(System.Collections.Generic.List<StoryDialogStepVO> voList, GUIController.OnOverDelegate overCallback = null)
   {
       Open();
       stepVoList = voList;
       onDialogOver = overCallback;
       stepIndex = 0;
       dialogIndex = 0;
       ShowNextDialog();
   }
   
   void ShowNextDialog()
   {
       // The next button stays hidden until the coroutine has shown the line, so a tap cannot
       // start a second coroutine over a running one.
       nextObject.SetActive(false);
       if (stepIndex < stepVoList.Count)
       {
           curDialogStepVo = stepVoList[stepIndex];
        
           // An exhausted or empty step resets dialogIndex and recurses into the next step. Steps
           // with 2 and 1 lines show (0,0), (0,1) and (1,0), and the next tap ends the dialog.
           if (dialogIndex < curDialogStepVo.dialogList.Length)
           {
               StartCoroutine("SetDialogAndImage");
               // This runs while the coroutine has only started, so it reports the current step
               // and fires again for each line of that step.
               OnDialogState();
           }
           else
           {
               dialogIndex = 0;
               stepIndex++;
               ShowNextDialog();
           }       
       }
       else
       {
           StartCoroutine("SetOutImages");
       }
   }
   
   /// <summary>
   /// Sends tutorial analytics only for steps 0 to 2 of tutorial stage 1 and steps 0 to 1 of stage
   /// 2; other steps and stages send nothing.
   /// </summary>
   void OnDialogState()
   {
       Debug.Log(">>>>>>>>>> Next Dialog: " + stepIndex);
       if(Global.UserData.tutorial == 1)
       {
           if(stepIndex == 0)
           {
               GAIState.Send("tutorial","NU-07-battle1-dialog1");
           }
           else if(stepIndex == 1)
           {
               GAIState.Send("tutorial","NU-08-battle1-dialog2");
           }
           else if(stepIndex == 2)
           {
               GAIState.Send("tutorial","NU-09-battle1-dialog3");
           }
       }
       else if(Global.UserData.tutorial == 2)
       {
           if(stepIndex == 0)
           {
               GAIState.Send("tutorial","NU-17-new-spearman-dialog1");
           }
           else if(stepIndex == 1)
           {
               GAIState.Send("tutorial","NU_18-new-spearman-dialog2");
           }
           
       }
   }
   
   /// <summary>
   /// For a left speaker, the same character on the right slides out to the left off-screen spot
   /// and is cleared; any other right portrait is greyed. If the left side already holds this
   /// character, it stays put; a different one slides out first. The speaker then slides in from
   /// leftOutPos. The right branch mirrors this with a 180-degree turn about Y.
   /// </summary>
   IEnumerator SetDialogAndImage()
   {
       dialogPannel.SetActive(false);
       dialogText.gameObject.SetActive(false);
       float moveTime = 0.3f;
       UIStoryDialogCharImage curImage = GetCharImage(curDialogStepVo.charImage);
       Debug.Log("CurImage: " + curImage.name);
       bool isNeedTweening = true;
       Quaternion rot;
       
       if (curDialogStepVo.charPos == CharPos.Left)
       {
           rot = Quaternion.Euler(new Vector3(0, 0, 0));
           curImage.SetColorInit();
           curImage.Active = true;
           
           if (rightCharImage != null)
           {
               // Characters are matched by GameObject name.
               if (rightCharImage.name == curImage.name)
               {
                   rightCharImage.MoveTo(leftOutPos, moveTime);
                   yield return new WaitForSeconds(moveTime);
                   rightCharImage.Reset();
                   rightCharImage = null;
               }
               else
               {
                   rightCharImage.SetColorGray();
               }
           }
           
           if (leftCharImage != null)
           {
               if (leftCharImage.name == curImage.name)
               {
                   // The speaker is already in place, so the slide-in is skipped; SetColorInit
                   // above has already undone any grey.
                   isNeedTweening = false;
               }
               else
               {
                   Debug.Log("Cur Image: " + curImage.name + ">>> Left Image: " + leftCharImage);
                   leftCharImage.MoveTo(leftOutPos, moveTime);
                   yield return new WaitForSeconds(moveTime);
                   leftCharImage.Reset();
                   leftCharImage = null;
               }
           }
           
           if (isNeedTweening)
           {
               leftCharImage = curImage;
               leftCharImage.transform.localPosition = leftOutPos;
               leftCharImage.transform.localRotation = rot;
               leftCharImage.Active = true;
               leftCharImage.MoveTo(leftInPos, moveTime);
               yield return new WaitForSeconds(moveTime);
           }
       }
       else//Right
       {
           rot = Quaternion.Euler(new Vector3(0, 180f, 0f));
           curImage.SetColorInit();
           Debug.Log(">>> Right Image: " + rightCharImage);
           
           if (leftCharImage != null)
           {
               if (leftCharImage.name == curImage.name)
               {
                   leftCharImage.MoveTo(leftOutPos, moveTime);
                   yield return new WaitForSeconds(moveTime);
                   leftCharImage.Reset();
                   leftCharImage = null;
               }
               else
               {
                   leftCharImage.SetColorGray();
               }
           }
           
           if (rightCharImage != null)
           {
               if (rightCharImage.name.Equals(curImage.name))
               {
                   isNeedTweening = false;
               }
               else
               {
                   rightCharImage.MoveTo(rightOutPos, moveTime);
                   yield return new WaitForSeconds(moveTime);
                   rightCharImage.Reset();
                   rightCharImage = null;
               }
           }
           
           
           if (isNeedTweening)
           {
               rightCharImage = curImage;
               rightCharImage.transform.localPosition = rightOutPos;
               rightCharImage.transform.localRotation = rot;
               rightCharImage.Active = true;
               rightCharImage.MoveTo(rightInPos, moveTime);
               yield return new WaitForSeconds(moveTime);
           }

       }                          
       
       
        // The panel takes the speaker's rotation, so it faces the speaker's side. It then pops
        // from y=-70 up to -40 in 0.2s and settles at -50 in 0.1s.
        dialogPannel.transform.localRotation = rot;
        dialogPannel.transform.localPosition = new Vector3(0,-70,0);
        dialogPannel.SetActive(true);
       TweenPosition.Begin(dialogPannel, 0.2f, new Vector3(0,-40,0) );
       yield return new WaitForSeconds(0.2f);
       TweenPosition.Begin(dialogPannel, 0.1f, new Vector3(0,-50,0));
       yield return new WaitForSeconds(0.1f);
       
        dialogText.text = GetDialogText();
        dialogText.gameObject.SetActive(true);
        // dialogIndex advances only after the text is set, so GetDialogText reads the line being
        // shown.
        dialogIndex++;
       
        nextObject.SetActive(true);
   }
   
   IEnumerator SetOutImages()
   {
       dialogPannel.SetActive(false);
       dialogText.gameObject.SetActive(false);
       
        // Both sides slide out together behind one 0.2s wait.
        float moveTime = 0.2f;
        
        if (leftCharImage != null)
        {
            leftCharImage.MoveTo(leftOutPos, moveTime);
        }
        
        if (rightCharImage != null)
        {
            rightCharImage.MoveTo(rightOutPos, moveTime);
        }
        
        yield return new WaitForSeconds(moveTime);

       OnAllDialogOver();
   }
   
   /// <summary>
   /// Any value other than the three named cases falls back to the princess image.
   /// </summary>
   UIStoryDialogCharImage GetCharImage(CharImage img)
   {
       switch (img)
       {
           case CharImage.Swordman:
               return ImageSwordman;
            
           case CharImage.Archer:
               return ImageArcher;
           
           case CharImage.Lancer:
               return ImageLancer;
           
           default:
               return ImagePrincess;
       }
   }
   
   string GetDialogText()
   {
       string str = curDialogStepVo.dialogList[dialogIndex];
       return str;
   }
   
   /// <summary>
   /// The callback runs before Closed, with the portraits already cleared.
   /// </summary>
   void OnAllDialogOver()
   {
      CleanAllImage();
       
       if(onDialogOver != null)
       {
           onDialogOver(null);
       }
       
       Closed();
   }
   
   public void CleanAllImage()
   {
       ImagePrincess.Active = false;
       ImageSwordman.Active = false;
       ImageArcher.Active = false;
       ImageLancer.Active = false;
       dialogPannel.SetActive(false);
       dialogText.gameObject.SetActive(false);
       leftCharImage = null;
       rightCharImage = null;
   }
}
