/*
 * Maps a Characters value to the portrait sprite set in the inspector, which dialogs use for their
 * character images.
 */
using UnityEngine;

public class CharacterImages : MonoBehaviour
{
    public Sprite TeacherImage;

    public Sprite ChiefImage;

    public Sprite PlayerImage;

    public Sprite SecretaryImage;

    public Sprite DistractingFemaleImage;

    public Sprite Exchange;

    public Sprite TradeUnion;

    public Sprite GetImageOf(Characters character)
    {
        // Any value without its own case returns the player sprite rather than null, so callers
        // always get an image.
        switch (character)
        {
            case Characters.Teacher:
                return TeacherImage;
            case Characters.Chief:
                return ChiefImage;
            case Characters.Player:
                return PlayerImage;
            case Characters.Secretary:
                return SecretaryImage;
            case Characters.Exchange:
                return Exchange;
            case Characters.TradeUnion:
                return TradeUnion;
            default:
                return PlayerImage;
        }
    }
}
