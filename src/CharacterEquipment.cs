/// <summary>
/// Plain record of a character ID and its hat, body, shoes and gear IDs; both constructors set
/// every slot to an empty string, the second also taking the character ID.
/// </summary>
public class CharacterEquipment {
    public CharacterEquipment() {
        this.characterID = string.Empty;
        this.hatID = string.Empty;
        this.bodyID = string.Empty;
        this.shoesID = string.Empty;
        this.gearID = string.Empty;
    }
    public CharacterEquipment(string palID) {
        this.characterID = palID;
        this.hatID = string.Empty;
        this.bodyID = string.Empty;
        this.shoesID = string.Empty;
        this.gearID = string.Empty;
    }
    public string characterID;
    public string hatID;
    public string bodyID;
    public string shoesID;
    public string gearID;
}
