/*
 * Turns pointer enter, exit and down events into calls of actions registered on the data source,
 * looked up by the ids in the three public fields. It does nothing until OnAwake or OnRefresh has
 * supplied a source.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerEventDataField : SelvaVik_DataField, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public string OnPointerEntered;
    public string OnPointerExited;
    public string OnPointerDownName;

    private DynamicDataSource source;

    public override void OnAwake(DynamicDataSource source, GameObject obj = null)
    {
        this.source = source;
    }

    public override void OnRefresh(DynamicDataSource source)
    {
        this.source = source;
    }

    /// <summary>
    /// Ids that are empty or have no registered action are ignored.
    /// </summary>
    private void HandlePointerEvent(string fName)
    {
        if (source != null) {
            var act = source.GetActionToRun(fName);
            if (act != null) {
                act.Invoke();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        HandlePointerEvent(OnPointerEntered);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HandlePointerEvent(OnPointerExited);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        HandlePointerEvent(OnPointerDownName);
    }
}
