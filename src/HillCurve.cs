/// <summary>
/// Evaluates a continuous piecewise hill curve: a line up to k, a quadratic up to j, a flat 1 from
/// j to n, a line up to k2, then a quadratic reaching 0 at x=1. The constructor precomputes the
/// coefficients that join these segments.
/// </summary>
public class HillCurve {
	float a;
	float b;
	float m;
	float m2;
	
	float a2;
	float b2;
	float c2;
	float k=0.15f;
	float j=0.30f;
	float c=-0.3f;
	float n=0.7f;
	float k2=0.85f;
	float e=4.1f;
	
	public HillCurve(float _k=0.15f,float _j=0.30f,float _c=-0.3f,float _n=0.7f,float _k2=0.85f,float _e=4.1f) {
		k=_k;
		j=_j;
		c=_c;
		a=c/(k*k);
		b=1/j-c*j/(k*k)-c/j;
		m=a*k+b+c/k;
		
		n=_n;
		k2=_k2;
		e=_e;
		m2=(1-e)/n;
		a2=(1-e)/n/(k2-1)+(k2*(e-1)/n-e)/((k2-1)*(k2-1));
		b2=(1-e)/n-2*a2*k2;
		c2=-a2-b2;
	}
	public float y(float x)
	{
		if(x<=k){
			return m*x;
		}
		if(x>k&&x<j){
			return a*x*x+b*x+c;
		}
		if(x>=j&&x<=n){
			return 1;
		}
		if(x>n&&x<k2){
			return m2*x+e;
		}
		return a2*x*x+b2*x+c2;
	}
}
