using UnityEngine;

/// <summary>
/// This class specifies a level step, in where a specific damage is simualeted.
/// </summary>
public class LevelStep_Damage : LevelStep
{
    private string damageKey;

    private Damage damage;

    /// <summary>
    /// Copies the template's values into a new Damage, so later changes to _damage do not reach
    /// this step.
    /// </summary>
    public LevelStep_Damage(string _damageKey, Damage _damage)
        : this(_damageKey, _damage.damageAmount, _damage.probability, _damage.maxOccur, _damage.numberOfAttemForRecovery, _damage.recoverableProbability, _damage.rendered) { }

    /// <summary>
    /// This class creates a specific damage to be simulated.
    /// </summary>
    /// <param name="_damageKey">The damage Key.</param>
    /// <param name="numberOfAttemForRecovery">A key for the damage.See <see cref="Damage.numberOfAttemForRecovery"/>.</param>
    /// <param name="recoverableProbability">A key for the damage. See <see cref="Damage.recoverableProbability"/>.</param>
    public LevelStep_Damage(string _damageKey, int numberOfAttemForRecovery, float recoverableProbability)
        : this(_damageKey, 0, 1, 1, numberOfAttemForRecovery, recoverableProbability, false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_Damage"/> class.
    /// </summary>
    /// <param name="_damageKey">The damage Key.</param>
    /// <param name="damageAmount">A key for the damage.See <see cref="Damage.damageAmount"/>.</param>
    /// <param name="probability">A key for the damage. See <see cref="Damage.probability"/>.</param>
    /// <param name="maxOccur">A key for the damage. See <see cref="Damage.maxOccur"/>.</param>
    /// <param name="numberOfAttemForRecovery">A key for the damage.See <see cref="Damage.numberOfAttemForRecovery"/>.</param>
    /// <param name="recoverableProbability">A key for the damage. See <see cref="Damage.recoverableProbability"/>.</param>
    /// <param name="rendered">A key for the damage. See <see cref="Damage.rendered"/>.</param>
    public LevelStep_Damage(string _damageKey, float damageAmount = 0f, float probability = 1, int maxOccur = 1, int numberOfAttemForRecovery = 1, float recoverableProbability = 1, bool rendered = false)
        : base(null)
    {
        this.damageKey = _damageKey;
        // Private template. Its values are copied onto the aircraft's Damage in Init, so this
        // instance itself is never handed to the damage manager.
        this.damage = new Damage();
        this.damage.damageAmount = damageAmount;
        this.damage.probability = probability;
        this.damage.maxOccur = maxOccur;
        this.damage.recoverableProbability = recoverableProbability;
        this.damage.numberOfAttemForRecovery = numberOfAttemForRecovery;
        this.damage.rendered = rendered;
    }

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Set Damage position failure.
        Damage damage = Level.ActiveLevel.ActiveAircraft.damageManager.SetFailure(damageKey);

        // When SetFailure returns null, nothing is overridden and the step does nothing more.
        if (damage != null)
        {
            // Every field is copied, so the key-only constructor gives damageAmount 0, probability
            // 1, maxOccur 1 and rendered false.
            damage.damageAmount = this.damage.damageAmount;
            damage.probability = this.damage.probability;
            damage.maxOccur = this.damage.maxOccur;
            damage.recoverableProbability = this.damage.recoverableProbability;
            damage.numberOfAttemForRecovery = this.damage.numberOfAttemForRecovery;
            damage.rendered = this.damage.rendered;
        }
    }
}
