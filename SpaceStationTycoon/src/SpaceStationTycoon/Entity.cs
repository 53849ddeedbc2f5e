/*
 * A sprite with health. Lowering Health calls OnReceiveDamage, reaching zero or less calls
 * OnDeath, which destroys the object by default, and values above MaxHealth are capped.
 */
using GameCore;

namespace SpaceStationTycoon
{
    class Entity : StackedSprite
    {
        float health;

        public float Health
        {
            get => health;

            set
            {
                // The damage hook fires before storing, and the cap applies after: setting 150
                // with a max of 100 stores 100.
                if (value < health)
                    OnReceiveDamage();

                health = value;

                if (health <= 0f)
                    OnDeath();
                else if (health > MaxHealth)
                    health = MaxHealth;
            }
        }

        protected virtual void OnReceiveDamage()
        {
        }

        protected virtual void OnDeath()
        {
            Destroy(0f);
        }

        public float MaxHealth { get; set; } = GameSettings.ENTITY_MAX_HEALTH;

        public Entity(TiledTexture tiledTexture) : base(tiledTexture)
        {
            // Starts at MaxHealth's initial value from GameSettings.
            health = MaxHealth;
        }
    }
}
