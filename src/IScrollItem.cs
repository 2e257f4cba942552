using UnityEngine;

public interface IScrollItem
{
    void SetNewItem(Sprite sprite, bool isOpened, bool isSelected);
}
