/*
 * Creates capsules and cats in player data and puts them on screen when the scene is showing them.
 * Capsules exist only in region 0 and share its object limit with region-0 cats.
 * CreateCatFromCapsule turns a stored capsule into a cat whose level comes from the StartCatLevel
 * improvement. CreateCat stores the cat and shows it unless a region change is under way.
 * LoadCreatedCapsules puts every saved capsule on screen when region 0 is entered.
 */
using UnityEngine;

public class CreateCreaturesAndCapsulesLogic
{
    private CatController catController;
    private CapsuleController capsuleController;

    public CreateCreaturesAndCapsulesLogic(CatController catController, CapsuleController capsuleController)
    {
        this.catController = catController;
        this.capsuleController = capsuleController;
    }

    /// <summary>
    /// Can we create a new capsule
    /// </summary>
    public bool CanCreateCapsule()
    {
        var canCreateCapsule = true;
        // Capsules plus region-0 cats must stay below 16: 10 cats and 5 capsules allow one more
        // capsule, while 10 cats and 6 capsules do not.
        canCreateCapsule &= PlayerData.PlayerResourcesData.GetCountCapsules + PlayerData.PlayerResourcesData.GetCountCatsByRegion(0) < Constants.MaxNumberOfObjectsInRegion;

        return canCreateCapsule;
    }

    /// <summary>
    /// Create a new capsule on the screen
    /// </summary>
    public void CreateNewCapsule()
    {
        var newCapsuleItem = new CapsuleItem()
        {
            Index = PlayerData.PlayerProgressData.GetNextIndexCapsule,
            Position = (Vector3)CatsLifeZone.GetRandomVector2
        };

        PlayerData.PlayerResourcesData.AddNewCapsule(newCapsuleItem);

        // The capsule is always saved. It is sent to the screen with the flag true only while
        // region 0 is shown and no change is running; otherwise LoadCreatedCapsules shows it
        // later.
        if (PlayerData.ActualRegion == 0 && !GameController.Instance.IsChangingRegion)
            capsuleController.SendCapsule(newCapsuleItem.Index, newCapsuleItem.Position, true);
    }

    public void LoadCreatedCapsules()
    {
        var needReposition = new System.Collections.Generic.List<CapsuleItem>();

        var capsules = PlayerData.PlayerResourcesData.GetCapsulesArray();
        foreach (var item in capsules)
        {
            var capsuleItem = item;
            // A capsule without a saved position gets a random one in the life zone.
            bool needReset = capsuleItem.Position == null;

            capsuleItem.Position = needReset ? (Vector3)CatsLifeZone.GetRandomVector2 : (Vector3)capsuleItem.Position;

            if(needReset)
            {
                needReposition.Add(capsuleItem);
            }

            capsuleController.SendCapsule(capsuleItem.Index, capsuleItem.Position, false);
        }

        // Repositioned capsules are taken out by GetCapsule with true and added again, so the
        // saved data keeps their new positions.
        for (int i = 0; i < needReposition.Count; i++)
        {
            PlayerData.PlayerResourcesData.GetCapsule(needReposition[i].Index, true);
            PlayerData.PlayerResourcesData.AddNewCapsule(needReposition[i]);
        }
    }

    /// <summary>
    /// Create a new cat from capsule.
    /// </summary>
    /// <param name="indexCapsule"></param>
    public void CreateCatFromCapsule(int indexCapsule)
    {
        var capsule = PlayerData.PlayerResourcesData.GetCapsule(indexCapsule, true);

        // A default item means no capsule had this index, so no cat is created.
        if (capsule.Equals(default(CapsuleItem))) return;

        // Without the bought improvement, the cat starts at Id 0.
        var idNewCat = 0;

        var improvementData = PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.StartCatLevel);

        if (improvementData.IsBoughtForUsing)
        {
            var improvementLevelInfo =
                ImprovementsDB.GetImprovementLevelInfo(TypeImprovement.StartCatLevel, improvementData.Level);

            // A level with no info entry is clamped to the table's maximum level and read again.
            if (improvementLevelInfo == null)
            {
                PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.StartCatLevel).HardSetLevel(
                    ImprovementsDB.GetMaxLevel(TypeImprovement.StartCatLevel));
                improvementLevelInfo = ImprovementsDB.GetImprovementLevelInfo(TypeImprovement.StartCatLevel,
                    PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.StartCatLevel).Level);
            }

            idNewCat = (int) improvementLevelInfo.Value;
        }

        CreateCat(idNewCat, capsule.Position, false);
    }

    /// <summary>
    /// Creation of a new cat with the specified location
    /// </summary>
    /// <param name="idNewCat"></param>
    /// <param name="position"></param>
    public void CreateCat(int idNewCat, Vector3 position, bool willShowLight)
    {
        // IsShowedLight is the inverse of willShowLight, so passing false marks the cat as having
        // already shown its light.
        var newCatItem = new CatItem
        {
            Id = idNewCat,
            IdRegion = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, idNewCat).IdRegion,
            Position = position,
            IsShowedLight = !willShowLight
        };
        PlayerData.PlayerResourcesData.AddNewCat(newCatItem);

        // The cat is stored even during a region change; it then appears when ShowCatAtRegion
        // shows its region.
        if (!GameController.Instance.IsChangingRegion) catController.ShowCat(newCatItem, false);
    }
}
