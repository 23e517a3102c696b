/*
 * Shows one agreement row: assigning a dictionary puts its "title" entry on the label, and a click
 * passes its "url" entry to whatever callback the owning panel registered.
 */
using UnityEngine;
using Utilities.Nintsuku;
using System.Collections.Generic;

public class AgreementItem : MonoBehaviour
{
    public UILabel lblValue;

    Dictionary<string, string> agreementData;

    StringDelegate agreementSelected;
    public StringDelegate AgreementSelected
    {
        set { agreementSelected = value; }
    }

    public Dictionary<string, string> AgreementData
    {
        get { return agreementData; }
        set
        {
            agreementData = value;
            lblValue.text = agreementData["title"];
        }
    }

    public void OnClickAgreement()
    {
        if(agreementSelected != null) {
            // Both "title" and "url" must be present; the dictionary indexer throws for a missing
            // key.
            agreementSelected( agreementData["url"] );
        }
    }
}
