/*
 * Empty subclass that adds nothing to BaseDOController's behavior.
 */
using UnityEngine;

public class SkillOptions : BaseDOController
{
}
