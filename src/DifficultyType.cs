/// <summary>
/// The three kinds of enemy a night is made of, from the easiest to the hardest.
/// </summary>
public enum DifficultyType {
    Weak,
    Medium,
    Hard
}
