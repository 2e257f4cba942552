/*
 * Drives a region switch in two phases. StartChangeRegionHandler locks the main canvas, sets
 * IsChangingRegion and fades out cats, and also capsules when the current region is 0.
 * CompliteProcessOfChangingRegion later clears the flag, rebuilds the scene for
 * PlayerData.ActualRegion, refreshes the region buttons, unlocks input and runs the finish
 * callback. Region 0 is the only region whose capsules are loaded and hidden here.
 */
using System;
using UnityEngine;

public class ChangeRegionLogic
{
    private readonly CatController catController;

    private readonly CapsuleController capsuleController;

    private readonly Action onFinishChangeRegionAction;

    private CreateCreaturesAndCapsulesLogic createCreaturesAndCapsulesLogic;
    
    public bool IsChangingRegion;


    public ChangeRegionLogic(CatController catController, CapsuleController capsuleController, CreateCreaturesAndCapsulesLogic createCreaturesAndCapsulesLogic, Action onFinishChangeRegionAction)
    {
        this.catController = catController;
        this.capsuleController = capsuleController;
        this.createCreaturesAndCapsulesLogic = createCreaturesAndCapsulesLogic;
        this.onFinishChangeRegionAction = onFinishChangeRegionAction;
    }

    public void StartChangeRegionHandler(int idNewRegion)
    {
        GuiController.Instance.SetBlockOfMainCanvas(true, false);
        IsChangingRegion = true;
        catController.HideAllCat(0.4f);
        // Capsules are only on screen in region 0, so they are hidden only when that is the
        // current region.
        if(PlayerData.ActualRegion == 0) capsuleController.HideCapsules(0.5f);
    }

    public void SetActiveRegion(int idNewRegion)
    {
        ShowCatAtRegion(idNewRegion);
        if (idNewRegion == 0)
            createCreaturesAndCapsulesLogic.LoadCreatedCapsules();
        GameController.Instance.StartShowLightings();
    }

    public void CompliteProcessOfChangingRegion()
    {
        IsChangingRegion = false;

        SetActiveRegion(PlayerData.ActualRegion);

        GuiController.Instance.MainGameWindow.RefreshRegionButtons();
        
        // Input stays blocked while a tutorial is running.
        if(!TutorialController.Instance.IsTutorialActive()) GuiController.Instance.SetBlockOfMainCanvas(false, true);

        if (onFinishChangeRegionAction != null) onFinishChangeRegionAction();

        if (PlayerData.ActualRegion != 0)
        {
            // If region 1 is entered while its button shows attention, region 0 is topped up with
            // capsules to 15 objects. For example, 9 cats and 3 capsules give 15 - 12 = 3 new
            // capsules; at 15 or more nothing is added.
            if(PlayerData.ActualRegion == 1 &&
               GuiController.Instance.MainGameWindow.GetRegionButtonsController.GetRegionButtons()[PlayerData.ActualRegion].IsAttentionActive)
            {
                var countObject = PlayerData.PlayerResourcesData.GetCountCatsByRegion(0) + PlayerData.PlayerResourcesData.GetCountCapsules;
                countObject = 15 - countObject;

                if(countObject > 0)
                {
                    for(int i = 0; i < countObject; i++)
                    {
                        createCreaturesAndCapsulesLogic.CreateNewCapsule();
                    }
                }
            }

            // Clears the attention mark of the region just entered, for every region except 0.
            GuiController.Instance.MainGameWindow.GetRegionButtonsController.GetRegionButtons()[PlayerData.ActualRegion].SetActiveAttention(false);
        }
    }

    private void ShowCatAtRegion(int region)
    {
        var catsInRegion = PlayerData.PlayerResourcesData.GetCatsInRegion(region);

        foreach (var cat in catsInRegion)
        {
            // A cat with no saved position gets a random spot in the life zone, or the zone centre
            // if it is the universe's last cat. The position is written back to the stored item.
            if (cat.Position == null)
            {
                var universeId = PlayerData.PlayerProgressData.GetActualUniverse;
                var catInfo = CatsAndUniversesDB.GetCatInfo(universeId, cat.Id);
                var isLastCat = CatsAndUniversesDB.IsLastCatInUniverse(universeId, catInfo);
                
                cat.Position = (Vector3)(!isLastCat ? CatsLifeZone.GetRandomVector2 : CatsLifeZone.GetCenterOfZone);
            }

            catController.ShowCat(cat, false);
        }
    }
}
