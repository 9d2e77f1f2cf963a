/// <summary>
/// On enemy death, adds gold equal to value percent of its goldDrop.
/// </summary>
public class HitAndRun : Skill
{
    protected override void OnEnemyDieProcess()
    {
        double value = Main.instance.currentEnemy.enemyModel.goldDrop * (skillModel.value / 100);
        Main.instance.AddGold(value);
    }
}
